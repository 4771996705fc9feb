using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using SignIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The game-server stand-in (stubs/GameServer) run as a child process on a free port. It prints one line
	// "<action> <id> -> ok|fail: <reason>" for each action it receives, before answering it.
	public sealed class ServerStandIn : IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		readonly Process process;
		readonly List<string> lines = new List<string>();
		public readonly string url;

		public ServerStandIn()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string dll = typeof(ServerStandIn).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "GameServerStandIn").Value;
			ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port);
			info.RedirectStandardOutput = true;
			info.UseShellExecute = false;
			process = Process.Start(info);
			process.OutputDataReceived += (sender, e) => {
				if(e.Data != null)
					lock(lines)
						lines.Add(e.Data);
			};
			process.BeginOutputReadLine();
			url = "http://127.0.0.1:" + port + "/puzzlebreaker.php";
			Assert.True(Wait(() => lines.Count > 0), "the server stand-in did not start");
		}

		// The actions received from an id, in order, once there are at least count of them.
		public string[] Received(string id, int count)
		{
			Func<string[]> actions = () => lines.Select(l => l.Split(' ')).Where(w => w.Length > 1 && w[1] == id).Select(w => w[0]).ToArray();
			Wait(() => actions().Length >= count);
			lock(lines)
				return actions();
		}

		bool Wait(Func<bool> condition)
		{
			for(int i = 0; i < 500; i++) {
				lock(lines)
					if(condition())
						return true;
				Thread.Sleep(10);
			}
			return false;
		}

		// Posts an action as another device would; fields are name, value pairs. Gives the reply's data.
		public List<object> Post(params string[] fields)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			for(int i = 0; i < fields.Length; i += 2)
				form[fields[i]] = fields[i + 1];
			string text = http.PostAsync(url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
			Dictionary<string, object> reply = (Dictionary<string, object>)Unibill.Impl.MiniJSON.jsonDecode(text);
			Assert.True((bool)reply["ret"], text);
			return reply["data"] as List<object>;
		}

		// Another player signs in from their device; gives the key for their later actions.
		public string SignIn(string id, string name)
		{
			return (string)Post("action", "server_number", "id", id, "version", "1", "local_num", "0", "name", name)[2];
		}

		public void Dispose()
		{
			process.Kill();
			process.Dispose();
		}
	}

	// What the scene gives the game's server code: the settings and profile, the sound manager, the window list, the
	// busy overlay and the toast; then the GameServer singleton (which adds its checkers) once the player signed in.
	static class SceneHelpers_E
	{
		static readonly string signInFile = SignInService.dataFile;

		// A new run of the program, on a new data folder or (for a restart) on the given one.
		public static void NewRun(ServerStandIn server, string dataFolder = null)
		{
			Engine.Reset();
			SignInService.dataFile = signInFile;
			Application.persistentDataPath = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Application.persistentDataPath);
			// A new run of the program: static events hold no listener of an earlier run.
			foreach(Type type in new[] { typeof(GlobalPlayEvent), typeof(Unibiller) })
				foreach(FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
					f.SetValue(null, null);
			SceneHelpers_B.StartFirst(typeof(GameData), typeof(TestData), typeof(MySystemInfo), typeof(StringTable), typeof(MyPlayerInfo));
			MonoSingleton<GameData>.Instance.gameServerSetting.gameServerUrl = server.url;
			MonoSingleton<GameData>.Instance.gameServerSetting.realReceiptCheckUrl = server.url;

			Program.AddSoundManager();
			SceneHelpers_C.AddWindowList();
			GameObject working = new GameObject("WorkingUi");
			GameObject waiting = new GameObject("WaitingUi");
			waiting.transform.parent = working.transform;
			working.AddComponent<WorkingUi>().waitingUi = waiting.AddComponent<WaitingUi>();
			MonoSingleton<InformMessage>.Instance.messageUi = SceneHelpers_G.Make<UILabel>("Message", MonoSingleton<InformMessage>.Instance);
			Engine.StartPending();
		}

		// Signed in as the given player, or (with a null id) through SNS as the sign-in stand-in's user.
		public static void SignedIn(string id, string name)
		{
			if(id != null)
				MonoSingleton<MyPlayerInfo>.Instance.SetLoginInfo(id, name);
			SceneHelpers_B.StartFirst(typeof(GameServer));
			Engine.StartPending();
			if(id == null) {
				MonoSingleton<SNS>.Instance.Login();
				Assert.True(Sync());
			}
		}

		// The sign-in stand-in's user and friends ("id name", "id name -" for one without the game).
		public static void SnsUser(string id, string name, params string[] friends)
		{
			string file = Path.Combine(Application.persistentDataPath, "SignIn.json");
			File.WriteAllText(file, JsonSerializer.Serialize(new {
				user = new { id = id, name = name },
				friends = friends.Select(f => f.Split(' ')).Select(f => new { id = f[0], name = f[1], installed = f.Length == 2 }),
			}));
			SignInService.dataFile = file;
		}

		// The data folder goes, and the sign-in stand-in reads its own file again.
		public static void EndRun()
		{
			SignInService.dataFile = signInFile;
			Directory.Delete(Application.persistentDataPath, true);
		}

		public static bool NoErrors()
		{
			return !UnityEngine.Debug.log.Any(line => line.StartsWith("Error") || line.StartsWith("Exception"));
		}

		public static bool Sync()
		{
			GameServerChecker checker = MonoSingleton<GameServer>.Instance.GetComponent<GameServerChecker>();
			checker.SyncData(true);
			return Engine.RunUntil(() => !checker.isSyncing, 30f);
		}
	}
}
