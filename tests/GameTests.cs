/*
 * xUnit tests drive the bus game from outside. Program.Start opens the menu, Program.Command
 * applies clicks, keys, driving and elapsed time, and Program.Status returns one line describing
 * what the screen shows. Every test except the audio-source one calls Program.Start before issuing
 * commands. Save files, the GameManager and AdsManager singletons and the engine are shared static
 * state. So the constructor resets them, and tests check both the status line and the text
 * captured from Console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// The engine stand-in is static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Collects everything the game prints, such as ad notices, scene loads and opened pages, so
    /// tests can search it or count how often a line appears.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so this setup runs before every test and gives
    /// each one its own empty save folder.
    /// </summary>
    public GameTests()
    {
        // Clears engine state left over from the previous test, because tests share statics and
        // run one at a time.
        Engine.Reset();
        // A fresh random folder has no .dat files, so the game takes its first-run path and writes
        // defaults.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        // With this false, the menu opens on the main panel; the menu test sets it true to reach
        // level selection directly.
        GameManager.PlayNextMatch = false;
        // By default an interstitial ad is ready; the loading test turns this off to cover the
        // path with no ad.
        AdsManager.Instance.interstitialLoaded = true;
        Console.SetOut(output);
    }

    [Fact]
    public void FirstRunWritesDefaultsAndEachSaveReadsBack()
    {
        GameManager game = GameManager.Instance;
        // On first run only level index 0 is unlocked; index 9 is the highest index checked.
        Assert.Equal(new[] { true, false, false }, new[] { game.GetLevel(0), game.GetLevel(1), game.GetLevel(9) });
        Assert.Equal(0, game.GetWhichLevel());
        Assert.True(game.GetSound());

        // Each setter saves its value, and the getters below must read back what was written, not
        // the defaults.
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
        // The sound save holds a List<int> instead of the expected type, so reading it must throw
        // rather than fall back to a default.
        using (FileStream file = File.Create(Application.persistentDataPath + "/SoundSystem.dat"))
        {
            new BinaryFormatter().Serialize(file, new List<int> { 1 });
        }
        Assert.Throws<SerializationException>(() => game.GetSound());
    }

    [Fact]
    public void MenuStartsFromTheSaves()
    {
        Program.Start();
        Assert.True(File.Exists(Application.persistentDataPath + "/LevelManager.dat"));
        // Status lists open levels one-based, so unlocked index 0 shows as "1".
        Assert.StartsWith("MainMenu: MainMenuPanel | sound on, playing | open levels 1 |", Program.Status());
        Assert.Equal(0.8f, AudioListener.volume);

        // On a reload the menu must open level selection and must not leave a second
        // GameController object.
        GameManager.PlayNextMatch = true;
        Engine.LoadScene("MainMenu");
        Assert.StartsWith("MainMenu: LevelSelectionPanel |", Program.Status());
        Assert.Single(GameObject.FindGameObjectsWithTag("GameController"));
    }

    [Fact]
    public void SoundButtonFlipsTheSavedSetting()
    {
        Program.Start();
        Program.Command("SoundOnOff");
        Assert.False(GameManager.Instance.GetSound());
        // Reloading the scene shows the flipped sound setting was saved, not just applied in
        // memory.
        Engine.LoadScene("MainMenu");
        Assert.Contains("| sound off, paused |", Program.Status());
        Program.Command("SoundOnOff");
        Assert.Contains("| sound on, playing |", Program.Status());
    }

    [Fact]
    public void LevelSelectionOpensOnlyUnlockedLevels()
    {
        Program.Start();
        // Unlocking index 2 shows as level "3". That button's child 0 is inactive, while locked
        // index 1 keeps it active.
        GameManager.Instance.UnlockLevel(2, true);
        Program.Command("OnPlayPressed");
        Assert.StartsWith("MainMenu: LevelSelectionPanel | sound on, playing | open levels 1 3 |", Program.Status());
        Assert.False(Program.Menu.LevelsButton[2].transform.GetChild(0).gameObject.activeSelf);
        Assert.True(Program.Menu.LevelsButton[1].transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void ChosenLevelLoadsOnceAfterTheAd()
    {
        Program.Start();
        Program.Command("OnPlayPressed");
        // Level 2 (index 1) is still locked, so picking it does nothing.
        Program.Command("LevelToUpload 2");
        Assert.False(Program.Menu.LoadingPanel.activeSelf);
        Program.Command("LevelToUpload 1");
        // One second in, the loading panel shows a two-digit percentage and no ad yet. By 2.1
        // seconds the ad has shown and level 1 is up. Six more seconds give no second load:
        // splitting on the load line yields 2 parts.
        Program.Command("wait 1");
        Assert.Matches("LoadingPanel .* Loading Level [1-9][0-9]%$", Program.Status());
        Assert.DoesNotContain("interstitial", output.ToString());
        Program.Command("wait 1.1");
        Assert.Contains("Ad: interstitial shown", output.ToString());
        Assert.StartsWith("Level 1 ", Program.Status());
        Program.Command("wait 6");
        Assert.Equal(2, output.ToString().Split("Scene loaded: Play").Length);

        // With no ad to show, the level loads once the wait for the ad runs out.
        AdsManager.Instance.interstitialLoaded = false;
        // With no ad ready, 7.5 seconds is enough for the level to load, and the load count rises
        // to 3 parts.
        Program.Start();
        Program.Command("OnPlayPressed");
        Program.Command("LevelToUpload 1");
        Program.Command("wait 7.5");
        Assert.StartsWith("Level 1 ", Program.Status());
        Assert.Equal(3, output.ToString().Split("Scene loaded: Play").Length);
    }

    [Fact]
    public void BackGoesBetweenThePanels()
    {
        Program.Start();
        // Escape on the main panel opens the exit panel. On level selection it returns to the main
        // panel and shows an ad. An unknown panel name leaves the panel as it is.
        Program.Command("Escape");
        Assert.StartsWith("MainMenu: ExitPanel |", Program.Status());
        Program.Command("OnBackPressed ExitPanel");
        Assert.StartsWith("MainMenu: MainMenuPanel |", Program.Status());
        Program.Command("OnPlayPressed");
        Program.Command("Escape");
        Assert.StartsWith("MainMenu: MainMenuPanel |", Program.Status());
        Assert.Contains("Ad: StartApp shown", output.ToString());
        Program.Command("OnBackPressed Nowhere");
        Assert.StartsWith("MainMenu: MainMenuPanel |", Program.Status());
    }

    [Fact]
    public void ExitQuitsAndLinksOpenTheirPages()
    {
        Program.Start();
        Program.Command("OnExit");
        Assert.StartsWith("MainMenu: ExitPanel |", Program.Status());
        // Presses every exit-panel button, then checks the quit flag and each printed page or
        // share-intent step.
        foreach (string click in new[] { "RateUs", "AdClickMain", "AdClickExit", "share", "QuitGame" })
            Program.Command(click);
        Assert.True(Engine.Quit);
        foreach (string printed in new[] { "Opened https://play.google.com/store/apps/details?id=com.dalmelio.metro.bus.game.free", "train.simulator.game", "transport.bus.game.free",
            "setAction(android.content.Intent.ACTION_SEND)", "setType(text/plain)", "EXTRA_SUBJECT, I Play this", "EXTRA_TEXT, https://", "startActivity(android.content.Intent)" })
            Assert.Contains(printed, output.ToString());
    }

    /// <summary>
    /// Unlocks index level-1 so the numbered level can be picked. The 2.5 second wait is longer
    /// than the 2.1 seconds the load takes, then extra commands run.
    /// </summary>
    static void PlayLevel(int level, params string[] commands)
    {
        Program.Start();
        GameManager.Instance.UnlockLevel(level - 1, true);
        foreach (string command in new[] { "OnPlayPressed", "LevelToUpload " + level, "wait 2.5" }.Concat(commands))
            Program.Command(command);
    }

    [Fact]
    public void LocatorFacesTheStartStopThenTheNextStop()
    {
        // The locator shows "-" at first, faces StartStop after 3 seconds, and faces stop 1 once
        // the bus drives there.
        PlayLevel(1);
        Assert.Contains("| locator -", Program.Status());
        Program.Command("wait 3");
        Assert.Contains("| locator StartStop", Program.Status());
        Program.Command("drive");
        Program.Command("wait 4");
        Assert.Contains("| locator 1", Program.Status());
    }

    [Fact]
    public void StopsTakeOnlyTheBusAndBoardInOrder()
    {
        PlayLevel(1, "drive");
        // A collider named Car stays in StartStop 300 times, yet the door stays shut and the
        // counts stay the same, so only the bus triggers the stop.
        BoxCollider car = new GameObject("Car").AddComponent<BoxCollider>();
        for (int i = 0; i < 300; i++)
            GameObject.Find("StartStop").SendMessage("OnTriggerStay", car);
        Program.Command("wait 3.9");
        Assert.Contains("at StartStop | door closed | aboard 0 | at stops StartStop 2, 1 2, 2 2,", Program.Status());
        Program.Command("wait 0.1");
        // After 4 seconds in all, driving reaches StartStop. The bus freezes with the door open,
        // and 5 seconds later both waiting passengers are aboard and stop 1 is enabled.
        Program.Command("drive");
        Assert.Contains("at StartStop, frozen | door open | aboard 0", Program.Status());
        Program.Command("wait 5");
        Assert.Contains("at StartStop | door closed | aboard 2 | at stops StartStop 0, 1 2, 2 2,", Program.Status());
        Assert.True(GameObject.Find("1").GetComponent<BoxCollider>().enabled);
        Program.Command("drive");
        Program.Command("wait 4");
        // At stop 1 the two riders get off, so the stop goes from 2 to 4 and aboard drops to 0.
        // Five seconds later 2 board, leaving 2 at the stop, and stop 2 is enabled.
        Assert.Contains("at 1, frozen | door open | aboard 0 | at stops StartStop 0, 1 4, 2 2,", Program.Status());
        Program.Command("wait 5");
        Assert.Contains("at 1 | door closed | aboard 2 | at stops StartStop 0, 1 2, 2 2,", Program.Status());
        Assert.True(GameObject.Find("2").GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void LevelTwoGoesStraightToTheFinalStopWhichCompletesIt()
    {
        // Level 2 has only StartStop and FinalStop, and the timer still reads under ten seconds.
        PlayLevel(2, "drive", "wait 7");
        Assert.Contains("Level 2 00:0", Program.Status());
        Assert.Contains("| at stops StartStop 0, FinalStop 0 | locator FinalStop", Program.Status());
        Program.Command("drive");
        Program.Command("wait 4");
        string timer = Program.Play.TimerText.text;
        Assert.EndsWith("at FinalStop, frozen | door open | aboard 0 | at stops StartStop 0, FinalStop 2 | locator hidden | horn | stop camera", Program.Status());
        Program.Command("wait 3.9");
        // The timer text is unchanged 3.9 seconds after arrival, so it stopped at the final stop.
        // LEVEL COMPLETE appears only after 4.1 seconds.
        Assert.Equal(timer, Program.Play.TimerText.text);
        Assert.DoesNotContain("LEVEL COMPLETE", Program.Status());
        Program.Command("wait 0.2");
        Assert.Contains("door closed | aboard 0 | at stops StartStop 0, FinalStop 2 | locator hidden | horn | stop camera | LEVEL COMPLETE", Program.Status());
        Program.Command("BackToMenu true");
        // Completing level 2 opened level 3, and "true" returns to level selection.
        Assert.StartsWith("MainMenu: LevelSelectionPanel | sound on, playing | open levels 1 2 3 |", Program.Status());
    }

    [Fact]
    public void BackToMenuFalseOpensTheMainMenu()
    {
        PlayLevel(1, "BackToMenu false");
        Assert.StartsWith("MainMenu: MainMenuPanel |", Program.Status());
    }

    [Fact]
    public void NewAudioSourceIsAChildThatGoesAfterItsClip()
    {
        GameObject car = new GameObject("Car");
        car.transform.position = new Vector3(1f, 2f, 3f);
        // The clip is 22050 samples at 44100 Hz, which is 0.5 seconds. The source is parented to
        // car, sits at its position and uses a fixed 0.3 spatial blend.
        AudioSource horn = RCCCreateAudioSource.NewAudioSource(car, "Horn", 5f, 0.5f, AudioClip.Create("Horn", 22050, 1, 44100, false), true, true, true);
        Assert.Same(car.transform, horn.transform.parent);
        Assert.Equal(0f, Vector3.Distance(car.transform.position, horn.transform.position));
        Assert.Equal(new object[] { 5f, 0.5f, true, 0.3f, true }, new object[] { horn.minDistance, horn.volume, horn.loop, horn.spatialBlend, horn.isPlaying });
        // Still alive at 0.4 seconds but destroyed by 0.6, just after the clip ends. Unity's bool
        // conversion is false for a destroyed object.
        Engine.Frame(0.4f);
        Assert.True(horn);
        Engine.Frame(0.2f);
        Assert.False(horn);
        // With no clip, the source does not play and is destroyed after a single 0.02 second
        // frame.
        AudioSource silent = RCCCreateAudioSource.NewAudioSource(car, "Silent", 1f, 1f, null, false, false, true);
        Assert.False(silent.isPlaying);
        Engine.Frame(0.02f);
        Assert.False(silent);
    }
}
