// Stand-in for the game's server: the HTTP endpoint that GameServer.cs posts its WWWForm actions to
// (GameServerSetting.serverUrl) and that Billing's receipt check posts to (receiptCheckUrl). It keeps
// users, save numbers, level scores, friends, requests and daily-reward streaks in memory and answers
// from them. Every reply is {"ret": bool, "data": ..., "reason": string}; numbers go out as strings,
// because GameServerProto reads every field "as string" and TryParses it.
//
// Usage: GameServerStandIn [port=8080] [--version N] [--daily-reward PATH]
//   --version N         server_number refuses other protocol versions with "invalid version"
//                       (without it any integer version is accepted).
//   --daily-reward PATH the game's CSV/daily_reward table (day, item, min, max, sprite; tab separated);
//                       by default Resources/CSV/daily_reward.txt is looked for in the folders above the
//                       program. Without a table, daily_reward records the claim but creates no
//                       reward request and streaks never wrap.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace GameServerStandIn
{
	class User
	{
		public string id;
		public string name = "";
		public string key;
		public string words = "";
		public int saveNumber;
		public long updateTime;
		// [diamond, gold, maxHeart, skills] and the nine stats of GameServerProto.GetGameData.
		public string[] userData = { "", "", "", "" };
		public string[] gameData = { "", "", "", "", "", "", "", "", "" };
		// level code -> [code, score, lastBreakTime, unlockState, clearedGameMode]; score is the best seen.
		public SortedDictionary<int, string[]> levels = new SortedDictionary<int, string[]>();
		public int streak;
		public long lastSeenDay = -1;
		public long claimedDay = -1;
	}

	class Req
	{
		public string senderId;
		public string senderName;
		public int type;
		public string requestId;
		public int count;
		public long insertTime;
	}

	class Fail : Exception
	{
		public Fail(string reason) : base(reason)
		{
		}
	}

	static class Program
	{
		const int WorldRankRows = 100;
		// Actions sent with id and key (GameServerProto.NewData with userKey).
		static readonly string[] UserActions = { "save_u", "save_lp", "save_g", "friend_list", "add_friend_list",
			"level_scores_friend", "level_scores_world", "send_request", "request_list", "remove_request",
			"complete_request", "daily_reward", "check_daily_reward" };
		// [diamond, gold, maxHeart, skills]; the nine play stats; [code, score, lastBreakTime, unlockState, clearedGameMode]
		const string UserShape = "nnns";
		const string GameShape = "nnnnnnnnn";
		const string LevelShape = "nnnnn";

		static Dictionary<string, User> users = new Dictionary<string, User>();
		static Dictionary<string, HashSet<string>> friendsOf = new Dictionary<string, HashSet<string>>();
		static Dictionary<string, int> friendCheck = new Dictionary<string, int>();
		static Dictionary<string, List<Req>> inbox = new Dictionary<string, List<Req>>();
		static List<string[]> purchases = new List<string[]>();
		// day -> [request type, min count, max count]
		static SortedDictionary<int, int[]> dailyTable = new SortedDictionary<int, int[]>();
		static string requiredVersion = null;
		static long clockShift = 0;
		static int serial = 0;
		static Random random = new Random();

		static int Main(string[] args)
		{
			int port = 8080;
			string tablePath = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--version" && i + 1 < args.Length)
				{
					requiredVersion = args[++i];
				}
				else if (args[i] == "--daily-reward" && i + 1 < args.Length)
				{
					tablePath = args[++i];
				}
				else if (!int.TryParse(args[i], out port))
				{
					Console.Error.WriteLine("usage: GameServerStandIn [port] [--version N] [--daily-reward PATH]");
					return 2;
				}
			}
			LoadDailyTable(tablePath ?? FindUp("Resources/CSV/daily_reward.txt"));

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/ (any path; action in the form)");
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					Handle(context);
				}
				catch (Exception e)
				{
					Console.WriteLine("request dropped: " + e.Message);
				}
			}
		}

		static void Handle(HttpListenerContext context)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			string action = "";
			Dictionary<string, object> reply = new Dictionary<string, object>();
			try
			{
				if (context.Request.HttpMethod != "POST")
				{
					throw new Fail("POST a form with an action field");
				}
				form = ReadForm(context.Request);
				action = Field(form, "action");
				reply["ret"] = true;
				reply["data"] = Dispatch(action, form);
			}
			catch (Exception e)
			{
				reply.Clear();
				reply["ret"] = false;
				reply["reason"] = (e is Fail) ? e.Message : "server error: " + e.Message;
			}

			byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize<object>(reply));
			context.Response.StatusCode = 200;
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();

			string id;
			form.TryGetValue("id", out id);
			string result = (bool)reply["ret"] ? "ok" : "fail: " + reply["reason"];
			Console.WriteLine(string.Format("{0:HH:mm:ss} {1} {2} action={3} id={4} -> {5}",
				DateTime.Now, context.Request.HttpMethod, context.Request.Url.AbsolutePath, action, id, result));
		}

		static object Dispatch(string action, Dictionary<string, string> form)
		{
			switch (action)
			{
				case "alive":
					return L(Now().ToString(), users.Count.ToString());
				case "server_number":
					return ServerNumber(form);
				case "purchase":
					return Purchase(form);
				case "test":
					return Json(form, "data");
				case "stand_in_clock":
					// Not a game action: lets a test move the server clock to check day streaks.
					clockShift += Int(Field(form, "shift_sec"), "shift_sec");
					return L(Now().ToString());
			}

			if (Array.IndexOf(UserActions, action) < 0)
			{
				throw new Fail("unknown action: " + action);
			}
			return UserAction(action, Auth(form), form);
		}

		static object ServerNumber(Dictionary<string, string> form)
		{
			string id = Field(form, "id");
			string version = Field(form, "version");
			int versionNumber;
			if (!int.TryParse(version, out versionNumber) || (requiredVersion != null && version != requiredVersion))
			{
				throw new Fail(string.Format("invalid version: {0} (server expects {1})", version, requiredVersion ?? "an integer"));
			}
			int localNumber = Int(Field(form, "local_num"), "local_num");
			string name = Field(form, "name");
			if (id.Length == 0)
			{
				throw new Fail("empty id");
			}

			User u;
			if (!users.TryGetValue(id, out u))
			{
				u = new User();
				u.id = id;
				u.key = Guid.NewGuid().ToString("N");
				users[id] = u;
			}
			u.name = name;
			Touch(u);

			List<object> data = L(u.saveNumber.ToString(), Of(friendCheck, id).ToString(), u.key,
				Now().ToString(), u.updateTime.ToString(), DayCount(u).ToString());
			// The client overwrites its data whenever [6] and [7] are present, so they go only when the
			// server copy is newer, or when the local number is so far ahead that the client reads it as a
			// server reset (GameServerDataChecker.DidResetServerSaveNumber).
			if (u.saveNumber > 0 && (localNumber < u.saveNumber || localNumber - u.saveNumber > 1000))
			{
				List<object> info = L(u.words);
				info.AddRange(u.userData);
				info.AddRange(u.gameData);
				info.Add(u.name);
				List<object> levels = new List<object>();
				foreach (string[] level in u.levels.Values)
				{
					levels.Add(new List<object>(level));
				}
				data.Add(info);
				data.Add(levels);
			}
			return data;
		}

		static User Auth(Dictionary<string, string> form)
		{
			User u;
			if (!users.TryGetValue(Field(form, "id"), out u))
			{
				throw new Fail("unknown user id (send server_number first)");
			}
			if (Field(form, "key") != u.key)
			{
				throw new Fail("invalid key");
			}
			return u;
		}

		static object UserAction(string action, User u, Dictionary<string, string> form)
		{
			switch (action)
			{
				case "save_u":
					u.userData = Row(Json(form, "data"), UserShape, "data");
					return Saved(u);
				case "save_lp":
				{
					string[] gameData = Row(Json(form, "data_g"), GameShape, "data_g");
					string[] level = LevelRow(Json(form, "data_l"), "data_l");
					u.gameData = gameData;
					StoreLevel(u, level);
					return Saved(u);
				}
				case "save_g":
				{
					string[] userData = Row(Json(form, "data_u"), UserShape, "data_u");
					string[] gameData = Row(Json(form, "data_g"), GameShape, "data_g");
					List<string[]> levels = new List<string[]>();
					foreach (object entry in List(Json(form, "data_l"), "data_l"))
					{
						levels.Add(LevelRow(entry, "data_l entry"));
					}
					u.userData = userData;
					u.gameData = gameData;
					foreach (string[] level in levels)
					{
						StoreLevel(u, level);
					}
					return Saved(u);
				}
				case "friend_list":
					return FriendRows(u.id);
				case "add_friend_list":
				{
					List<string> ids = new List<string>();
					foreach (object entry in List(Json(form, "data"), "data"))
					{
						string friendId = Str(entry, "friend id");
						if (friendId.Length == 0)
						{
							throw new Fail("empty friend id");
						}
						ids.Add(friendId);
					}
					if (ids.Count == 0)
					{
						throw new Fail("no friend ids");
					}
					foreach (string friendId in ids)
					{
						if (friendId != u.id && Of(friendsOf, u.id).Add(friendId))
						{
							Of(friendsOf, friendId).Add(u.id);
							friendCheck[u.id] = Of(friendCheck, u.id) + 1;
							friendCheck[friendId] = Of(friendCheck, friendId) + 1;
						}
					}
					return L(Of(friendCheck, u.id).ToString(), FriendRows(u.id));
				}
				case "level_scores_friend":
				case "level_scores_world":
					return LevelScores(u, form, action == "level_scores_friend");
				case "send_request":
					return SendRequest(u, form);
				case "request_list":
				{
					List<object> rows = new List<object>();
					foreach (Req r in Of(inbox, u.id))
					{
						rows.Add(L(r.senderId, r.senderName, r.type.ToString(), r.requestId, r.count.ToString(), r.insertTime.ToString()));
					}
					return rows;
				}
				case "remove_request":
				case "complete_request":
				{
					// data = [[[requestId], ...]]; the reply lists the ids that were held and are now gone.
					List<object> data = List(Json(form, "data"), "data");
					if (data.Count == 0)
					{
						throw new Fail("data must be [[[requestId], ...]]");
					}
					List<string> ids = new List<string>();
					foreach (object entry in List(data[0], "data[0]"))
					{
						List<object> item = List(entry, "request entry");
						ids.Add(Str(item.Count > 0 ? item[0] : null, "request id"));
					}
					List<object> done = new List<object>();
					foreach (string requestId in ids)
					{
						if (Of(inbox, u.id).RemoveAll(r => r.requestId == requestId) > 0)
						{
							done.Add(L(requestId));
						}
					}
					return done;
				}
				case "check_daily_reward":
					Touch(u);
					return L(DayCount(u).ToString());
				case "daily_reward":
				{
					Touch(u);
					if (u.claimedDay == Today())
					{
						throw new Fail("daily reward already received today");
					}
					u.claimedDay = Today();
					int[] reward;
					if (!dailyTable.TryGetValue(u.streak, out reward))
					{
						return L(u.streak.ToString());
					}
					Req r = new Req();
					r.senderId = "";
					r.senderName = "";
					r.type = reward[0];
					r.requestId = "daily-" + (++serial);
					r.count = random.Next(reward[1], Math.Max(reward[1], reward[2]) + 1);
					r.insertTime = Now();
					Of(inbox, u.id).Add(r);
					return L(u.streak.ToString(), r.type.ToString(), r.count.ToString(), r.requestId);
				}
			}

			throw new Fail("unknown action: " + action);
		}

		static object LevelScores(User u, Dictionary<string, string> form, bool friends)
		{
			int code = Int(Field(form, "code"), "code");
			string flag = Field(form, "friend");
			if (flag != (friends ? "1" : "0"))
			{
				throw new Fail("friend must be " + (friends ? "1" : "0") + " for this action");
			}

			List<User> players = new List<User>();
			if (friends)
			{
				players.Add(u);
				foreach (string friendId in Of(friendsOf, u.id))
				{
					if (users.ContainsKey(friendId))
					{
						players.Add(users[friendId]);
					}
				}
			}
			else
			{
				players.AddRange(users.Values);
			}
			players.RemoveAll(p => !p.levels.ContainsKey(code));
			// The client ranks by list order, so best first.
			players.Sort((a, b) =>
			{
				int byScore = long.Parse(b.levels[code][1]).CompareTo(long.Parse(a.levels[code][1]));
				return byScore != 0 ? byScore : string.CompareOrdinal(a.id, b.id);
			});

			List<object> rows = new List<object>();
			foreach (User p in players)
			{
				if (!friends && rows.Count >= WorldRankRows)
				{
					break;
				}
				string score = p.levels[code][1];
				rows.Add(friends ? L(p.id, score) : L(p.id, p.name, score));
			}
			return L(L(code.ToString(), flag), rows);
		}

		static object SendRequest(User u, Dictionary<string, string> form)
		{
			// data = ["<type>", [[receiverId, requestId, "<count>"], ...]]
			List<object> data = List(Json(form, "data"), "data");
			if (data.Count < 2)
			{
				throw new Fail("data must be [type, [[receiverId, requestId, count], ...]]");
			}
			int type = Int(Str(data[0], "request type"), "request type");
			if (type < 0 || type > 4)
			{
				throw new Fail("unknown request type: " + type);
			}
			List<Req> requests = new List<Req>();
			List<string> receivers = new List<string>();
			foreach (object entry in List(data[1], "receivers"))
			{
				List<object> item = List(entry, "receiver");
				if (item.Count < 3)
				{
					throw new Fail("receiver must be [receiverId, requestId, count]");
				}
				Req r = new Req();
				r.senderId = u.id;
				r.senderName = u.name;
				r.type = type;
				r.requestId = Str(item[1], "request id");
				r.count = Int(Str(item[2], "count"), "count");
				r.insertTime = Now();
				string receiver = Str(item[0], "receiver id");
				if (receiver.Length == 0 || r.requestId.Length == 0)
				{
					throw new Fail("empty receiver id or request id");
				}
				requests.Add(r);
				receivers.Add(receiver);
			}

			List<object> stored = new List<object>();
			for (int i = 0; i < requests.Count; i++)
			{
				List<Req> box = Of(inbox, receivers[i]);
				// A resent request (same id to the same receiver) is kept once.
				if (!box.Exists(r => r.requestId == requests[i].requestId))
				{
					box.Add(requests[i]);
					stored.Add(L(receivers[i], requests[i].requestId));
				}
			}
			return stored;
		}

		static object Purchase(Dictionary<string, string> form)
		{
			// Sent with id (when there is one), receipt, os and version; no key.
			string receipt = Field(form, "receipt");
			if (receipt.Trim().Length == 0)
			{
				throw new Fail("empty receipt");
			}
			string productId = ProductId(receipt);
			if (string.IsNullOrEmpty(productId))
			{
				throw new Fail("receipt names no product id");
			}
			string id;
			form.TryGetValue("id", out id);
			string os;
			form.TryGetValue("os", out os);
			purchases.Add(new string[] { id ?? "", productId, os ?? "", Now().ToString() });
			return L(productId, purchases.Count.ToString());
		}

		// A JSON receipt must hold a non-empty productId / product_id somewhere, also inside a JSON string
		// (store receipts wrap one: {"json": "{...productId...}", "signature": ...}); a text receipt must say
		// productId=... or productId: ...
		static string ProductId(string receipt)
		{
			string text = receipt.Trim();
			if (!text.StartsWith("{") && !text.StartsWith("["))
			{
				Match m = Regex.Match(text, "product[_-]?id\\s*[=:]\\s*([A-Za-z0-9._-]+)", RegexOptions.IgnoreCase);
				return m.Success ? m.Groups[1].Value : null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text))
				{
					return FindProductId(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				throw new Fail("malformed receipt JSON");
			}
		}

		static string FindProductId(JsonElement e)
		{
			if (e.ValueKind == JsonValueKind.String)
			{
				string inner = e.GetString().Trim();
				return (inner.StartsWith("{") || inner.StartsWith("[")) ? ProductId(inner) : null;
			}
			List<JsonElement> children = new List<JsonElement>();
			if (e.ValueKind == JsonValueKind.Object)
			{
				foreach (JsonProperty p in e.EnumerateObject())
				{
					if (p.Name.Replace("_", "").ToLowerInvariant() == "productid" && p.Value.ValueKind == JsonValueKind.String
						&& p.Value.GetString().Length > 0)
					{
						return p.Value.GetString();
					}
					children.Add(p.Value);
				}
			}
			else if (e.ValueKind == JsonValueKind.Array)
			{
				children.AddRange(e.EnumerateArray());
			}
			foreach (JsonElement child in children)
			{
				string found = FindProductId(child);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		#region store helpers

		static List<object> Saved(User u)
		{
			u.saveNumber++;
			u.updateTime = Now();
			return L(u.saveNumber.ToString());
		}

		static void StoreLevel(User u, string[] level)
		{
			int code = int.Parse(level[0]);
			string[] old;
			if (u.levels.TryGetValue(code, out old) && long.Parse(old[1]) > long.Parse(level[1]))
			{
				level[1] = old[1];
			}
			u.levels[code] = level;
		}

		static List<object> FriendRows(string id)
		{
			// [id, name, clearedLevel, totalScore] for each friend known to the server.
			List<object> rows = new List<object>();
			foreach (string friendId in Of(friendsOf, id))
			{
				User f;
				if (users.TryGetValue(friendId, out f))
				{
					rows.Add(L(f.id, f.name, f.gameData[0], f.gameData[5]));
				}
			}
			return rows;
		}

		static T Of<T>(Dictionary<string, T> table, string key) where T : new()
		{
			if (!table.ContainsKey(key))
			{
				table[key] = new T();
			}
			return table[key];
		}

		// A day the user is seen on extends the streak when it follows the last one, else restarts it.
		static void Touch(User u)
		{
			long today = Today();
			if (u.lastSeenDay == today)
			{
				return;
			}
			u.streak = (u.lastSeenDay == today - 1) ? u.streak + 1 : 1;
			if (dailyTable.Count > 0 && !dailyTable.ContainsKey(u.streak))
			{
				u.streak = 1;
			}
			u.lastSeenDay = today;
		}

		// 0 tells the client the reward of today is already received.
		static int DayCount(User u)
		{
			return (u.claimedDay == Today()) ? 0 : u.streak;
		}

		static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + clockShift;
		}

		static long Today()
		{
			return Now() / 86400;
		}

		static void LoadDailyTable(string path)
		{
			if (path == null || !File.Exists(path))
			{
				Console.WriteLine("no daily reward table: daily_reward creates no reward request");
				return;
			}
			string[] lines = File.ReadAllText(path).Split(new char[] { '\n', '\r' });
			for (int i = 1; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split('\t');
				int day, min, max;
				if (lines[i].StartsWith("#") || cells.Length < 4 || !int.TryParse(cells[0], out day)
					|| !int.TryParse(cells[2], out min) || !int.TryParse(cells[3], out max))
				{
					continue;
				}
				// DailyReward_Gold 2, DailyReward_Diamond 3, DailyReward_Heart 4 (unknown names are Heart, as in the game).
				string item = cells[1].Trim().ToLowerInvariant();
				int type = (item == "gold") ? 2 : (item == "diamond") ? 3 : 4;
				dailyTable[day] = new int[] { type, min, max };
			}
			Console.WriteLine("daily reward table: " + path + " (" + dailyTable.Count + " days)");
		}

		static string FindUp(string relative)
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				if (File.Exists(Path.Combine(dir.FullName, relative)))
				{
					return Path.Combine(dir.FullName, relative);
				}
			}
			return null;
		}

		#endregion

		#region form and JSON helpers

		// Reads a urlencoded body (what WWWForm sends for text fields) or a multipart one.
		static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			string type = request.ContentType ?? "";
			if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
			{
				string boundary = Regex.Match(type, "boundary=\"?([^\";]+)\"?").Groups[1].Value;
				foreach (string part in body.Split("--" + boundary))
				{
					int split = part.IndexOf("\r\n\r\n");
					Match name = Regex.Match(split < 0 ? "" : part.Substring(0, split), "[;\\s]name=\"?([^\";\\r\\n]*)\"?");
					if (name.Success)
					{
						string value = part.Substring(split + 4);
						form[name.Groups[1].Value] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
					}
				}
				return form;
			}
			foreach (string pair in body.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				form[key] = (eq < 0) ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return form;
		}

		static string Field(Dictionary<string, string> form, string name)
		{
			string value;
			if (!form.TryGetValue(name, out value))
			{
				throw new Fail("missing field: " + name);
			}
			return value;
		}

		// Decodes a JSON form field the way MiniJSON does: arrays to lists; strings and numbers to strings.
		static object Json(Dictionary<string, string> form, string name)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(Field(form, name)))
				{
					return Tree(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				throw new Fail(name + " is not JSON");
			}
		}

		static object Tree(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
					{
						list.Add(Tree(item));
					}
					return list;
				case JsonValueKind.Object:
					Dictionary<string, object> map = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						map[p.Name] = Tree(p.Value);
					}
					return map;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Null:
					return null;
				default:
					return e.GetRawText();
			}
		}

		// A JSON array of at least shape.Length strings; 'n' marks the ones that must be integers.
		static string[] Row(object value, string shape, string name)
		{
			List<object> list = List(value, name);
			if (list.Count < shape.Length)
			{
				throw new Fail(name + " needs " + shape.Length + " items, got " + list.Count);
			}
			string[] row = new string[shape.Length];
			for (int i = 0; i < row.Length; i++)
			{
				row[i] = Str(list[i], name + "[" + i + "]");
				if (shape[i] == 'n')
				{
					Long(row[i], name + "[" + i + "]");
				}
			}
			return row;
		}

		static string[] LevelRow(object value, string name)
		{
			string[] level = Row(value, LevelShape, name);
			if (Int(level[0], "level code") <= 0)
			{
				throw new Fail("level code must be positive: " + level[0]);
			}
			return level;
		}

		static List<object> List(object value, string name)
		{
			List<object> list = value as List<object>;
			if (list == null)
			{
				throw new Fail(name + " must be a JSON array");
			}
			return list;
		}

		static string Str(object value, string name)
		{
			string s = value as string;
			if (s == null)
			{
				throw new Fail(name + " must be a string");
			}
			return s;
		}

		static int Int(string s, string name)
		{
			int value;
			if (!int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				throw new Fail(name + " is not an integer: " + s);
			}
			return value;
		}

		static long Long(string s, string name)
		{
			long value;
			if (!long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				throw new Fail(name + " is not an integer: " + s);
			}
			return value;
		}

		static List<object> L(params object[] items)
		{
			return new List<object>(items);
		}

		#endregion
	}
}
