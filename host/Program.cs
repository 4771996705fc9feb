// The start: does Unity's part for the first scene, Preload. It points the engine stand-in at Resources/ and a data
// folder (first argument, else GAME_PERSISTENT_DATA_PATH, else a folder under the temp dir), creates the scene's start
// objects, runs the frame loop and ends when the game asks for its next scene.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	static int Main(string[] args)
	{
		Resources.root = Path.Combine(AppContext.BaseDirectory, "Resources");
		if(args.Length > 0)
			Application.persistentDataPath = Path.GetFullPath(args[0]);
		Console.WriteLine("data folder: " + Application.persistentDataPath);

		string next = null;
		Application.sceneLoader = name => next = name;
		StartPreloadScene();

		if(!Engine.RunUntil(() => next != null, 60f)) {
			Console.WriteLine("no next scene requested");
			return 1;
		}
		Console.WriteLine("next scene: " + next);
		return 0;
	}

	/// <summary>The Preload scene's objects, started as Unity did.</summary>
	public static void StartPreloadScene()
	{
		// The singletons that Preload's Start reads start first, as Unity's script execution order had it:
		// GameData before MyPlayerInfo; MyPlayerInfo and LevelFileList before Preload.
		foreach(Type type in new[] { typeof(GameData), typeof(MySystemInfo), typeof(StringTable), typeof(MyPlayerInfo), typeof(LevelFileList) })
			new GameObject(type.Name).AddComponent(type);
		Engine.StartPending();

		AddSoundManager();
		new GameObject("Preload").AddComponent<Preload>();
	}

	/// <summary>The scene's SoundManager, whose pooled sound template is a blank object with Sound and AudioSource.</summary>
	public static SoundManager AddSoundManager()
	{
		GameObject template;
		using(Engine.AssetScope()) {
			template = new GameObject("Sound");
			template.AddComponent<AudioSource>();
			template.AddComponent<Sound>();
		}
		GameObject go = new GameObject("SoundManager");
		go.SetActive(false);
		SoundManager manager = go.AddComponent<SoundManager>();
		manager._Sound_obj = template.GetComponent<Sound>();
		go.SetActive(true);
		return manager;
	}
}
