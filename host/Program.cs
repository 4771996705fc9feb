// The start: does Unity's part for the first scene, Preload. It points the engine stand-in at Resources/ and a data
// folder (first argument, else GAME_PERSISTENT_DATA_PATH, else a folder under the temp dir), creates the scene's start
// objects, runs the frame loop and ends when the game asks for its next scene.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		Resources.root = Path.Combine(AppContext.BaseDirectory, "Resources");
		if(args.Length > 0)
			Application.persistentDataPath = Path.GetFullPath(args[0]);
		Console.WriteLine("data folder: " + Application.persistentDataPath);

		string next = null;
		Application.sceneLoader = name => next = name;

		// The singletons that Preload's Start reads start first, as Unity's script execution order had it:
		// GameData before MyPlayerInfo; MyPlayerInfo and LevelFileList before Preload.
		new GameObject("GameData").AddComponent<GameData>();
		new GameObject("MySystemInfo").AddComponent<MySystemInfo>();
		new GameObject("StringTable").AddComponent<StringTable>();
		new GameObject("MyPlayerInfo").AddComponent<MyPlayerInfo>();
		new GameObject("LevelFileList").AddComponent<LevelFileList>();
		Engine.StartPending();

		GameObject soundTemplate;
		using(Engine.AssetScope()) {
			soundTemplate = new GameObject("Sound");
			soundTemplate.AddComponent<AudioSource>();
			soundTemplate.AddComponent<Sound>();
		}
		GameObject sound = new GameObject("SoundManager");
		sound.SetActive(false);
		sound.AddComponent<SoundManager>()._Sound_obj = soundTemplate.GetComponent<Sound>();
		sound.SetActive(true);
		new GameObject("Preload").AddComponent<Preload>();

		if(!Engine.RunUntil(() => next != null, 60f)) {
			Console.WriteLine("no next scene requested");
			return 1;
		}
		Console.WriteLine("next scene: " + next);
		return 0;
	}
}
