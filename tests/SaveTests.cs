using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// The engine stand-in is static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveTests
{
    public SaveTests()
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    }

    [Fact]
    public void FirstRunWritesDefaultsAndEachSaveReadsBack()
    {
        GameManager game = GameManager.Instance;
        Assert.Equal(new[] { true, false, false }, new[] { game.GetLevel(0), game.GetLevel(1), game.GetLevel(9) });
        Assert.Equal(0, game.GetWhichLevel());
        Assert.True(game.GetSound());

        game.UnlockLevel(9, true);
        game.SetWhichLevel(9);
        game.SoundOnOrOff(false);
        Assert.True(game.GetLevel(9));
        Assert.False(game.GetLevel(1));
        Assert.Equal(9, game.GetWhichLevel());
        Assert.False(game.GetSound());
    }

    [Fact]
    public void SaveHoldingAnotherTypeIsRefused()
    {
        GameManager game = GameManager.Instance;
        using (FileStream file = File.Create(Application.persistentDataPath + "/SoundSystem.dat"))
        {
            new BinaryFormatter().Serialize(file, new List<int> { 1 });
        }
        Assert.Throws<SerializationException>(() => game.GetSound());
    }
}
