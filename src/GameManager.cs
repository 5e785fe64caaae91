/*
 * Keeps one persistent manager that stops the screen from sleeping and stores three small settings
 * as binary files under Application.persistentDataPath: which levels are unlocked, which level to
 * play, and whether sound is on. Awake creates any missing file with default values, so the
 * getters can open the files without checking that they exist. Each getter deserializes the whole
 * file through SaveDataBinder, and each setter serializes a whole object back. Instance builds a
 * GameManager on first use if the scene has none.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class GameManager : MonoBehaviour {

	static GameManager instance;
    public static bool PlayNextMatch = false;
	public static GameManager Instance
	{
		get{
			if(instance==null)
			{
				// AddComponent runs Awake at once, which sets instance and creates the save files
				// before this getter returns.
				instance = new GameObject("GameManager").AddComponent<GameManager>();
			}
			return instance;
		}
	}
	
	void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// A second manager, such as one placed in a reloaded scene, destroys its own object so
		// that only the first survives; the file checks below still run.
		if(instance)
		{
			DestroyImmediate(gameObject);
		}else{
			instance=this;
			DontDestroyOnLoad(gameObject);
		}
		
		// The defaults are level 0 unlocked, level 0 selected and sound on.
		if (!File.Exists (Application.persistentDataPath + "/LevelManager.dat")) {
			FileStream file = File.Create(Application.persistentDataPath + "/LevelManager.dat");
			BinaryFormatter bf = new BinaryFormatter ();
			LevelManager levelmanager = new LevelManager ();
			levelmanager.Level [0] = true;
			bf.Serialize (file, levelmanager);
			file.Close ();
		}
		
		if (!File.Exists(Application.persistentDataPath + "/WhichLevelToPlay.dat")) {
			FileStream file = File.Create(Application.persistentDataPath + "/WhichLevelToPlay.dat");
			BinaryFormatter bf = new BinaryFormatter();
			WhichLevelToPlay whichlevel = new WhichLevelToPlay();
			whichlevel.WhichLevel = 0;
			bf.Serialize(file, whichlevel);
			file.Close ();
		}
		if(!File.Exists(Application.persistentDataPath + "/SoundSystem.dat")){
			FileStream file = File.Create(Application.persistentDataPath + "/SoundSystem.dat");
			BinaryFormatter bf = new BinaryFormatter();
			SoundSystem soundsystem = new SoundSystem();
			soundsystem.Sound = true;
			bf.Serialize(file, soundsystem);
			file.Close();
		}
	}
	
	/// <summary>
	/// Resolves only the three save classes and bool[], matched by full type name with the assembly
	/// name ignored. Any other type in a file throws SerializationException, and the read fails.
	/// bool[] is listed because LevelManager's Level array is stored as its own record.
	/// </summary>
	sealed class SaveDataBinder : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName){
			if (typeName == typeof(LevelManager).FullName) return typeof(LevelManager);
			if (typeName == typeof(WhichLevelToPlay).FullName) return typeof(WhichLevelToPlay);
			if (typeName == typeof(SoundSystem).FullName) return typeof(SoundSystem);
			if (typeName == typeof(bool[]).FullName) return typeof(bool[]);
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}
	}
	
	/// <summary>
	/// Reads the whole unlock table, closes the file, reopens it for writing and saves the table
	/// with one entry changed. For example, UnlockLevel(3, true) sets Level[3] and keeps the other
	/// nine flags. _levelNo must be 0 to 9, or the array index throws before anything is written.
	/// </summary>
	public void UnlockLevel(int _levelNo, bool _level){
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new SaveDataBinder();
		FileStream file = File.Open (Application.persistentDataPath + "/LevelManager.dat", FileMode.Open, FileAccess.Read);
		LevelManager levelmanager = (LevelManager)bf.Deserialize (file);
		file.Close ();
		file = File.Open (Application.persistentDataPath + "/LevelManager.dat", FileMode.Open, FileAccess.Write);
		levelmanager.Level [_levelNo] = _level;
		bf.Serialize (file, levelmanager);
		file.Close ();
	}
	
	/// <summary>
	/// Reads the flag for one level; an index outside 0 to 9 throws IndexOutOfRangeException.
	/// </summary>
	public bool GetLevel(int _whichLevel){
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new SaveDataBinder();
		FileStream file = File.OpenRead(Application.persistentDataPath + "/LevelManager.dat");
		LevelManager levelmanager = (LevelManager)bf.Deserialize(file);
		file.Close ();
		return levelmanager.Level [_whichLevel];
	}
	
	/// <summary>
	/// Writes a new object holding only the given index, without reading the old file first.
	/// </summary>
	public void SetWhichLevel(int _WhichLevel){
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Open (Application.persistentDataPath + "/WhichLevelToPlay.dat", FileMode.Open, FileAccess.Write);
		WhichLevelToPlay whichlevel = new WhichLevelToPlay ();
		whichlevel.WhichLevel = _WhichLevel;
		bf.Serialize (file, whichlevel);
		file.Close ();
	}
	
	public int GetWhichLevel(){
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new SaveDataBinder();
		FileStream file = File.OpenRead(Application.persistentDataPath + "/WhichLevelToPlay.dat");
		WhichLevelToPlay whichlevel = (WhichLevelToPlay)bf.Deserialize(file);
		file.Close ();
		return whichlevel.WhichLevel;
	}
	
	/// <summary>
	/// Follows the same pattern as SetWhichLevel and stores the on/off flag.
	/// </summary>
	public void SoundOnOrOff(bool _OnOrOff){
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Open (Application.persistentDataPath + "/SoundSystem.dat", FileMode.Open, FileAccess.Write);
		SoundSystem soundsystem = new SoundSystem();
		soundsystem.Sound = _OnOrOff;
		bf.Serialize(file, soundsystem);
		file.Close();
	}
	
	public bool GetSound(){
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new SaveDataBinder();
		FileStream file = File.OpenRead(Application.persistentDataPath + "/SoundSystem.dat");
		SoundSystem soundsystem = (SoundSystem)bf.Deserialize(file);
		file.Close();
		return soundsystem.Sound;
	}
}

[Serializable]
internal class LevelManager{
	/// <summary>
	/// One unlock flag per level, indexed from 0, for ten levels in all.
	/// </summary>
	public bool[] Level = new bool[10];
}

[Serializable]
internal class WhichLevelToPlay{
	public int WhichLevel;
}

[Serializable]
internal class SoundSystem{
	public bool Sound;
}
