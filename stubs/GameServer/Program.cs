// Stand-in for the game's server: the HTTP endpoint that GameServer.cs posts its WWWForm actions to
// (GameServerSetting.serverUrl) and that Billing's receipt check posts to (receiptCheckUrl). It keeps users,
// save numbers, level scores, friends, requests and daily-reward days in memory and answers from what it was
// sent, in the envelope GameServer.WaitForRequest reads: {"ret": bool, "data": ..., "reason": string}.
// Numbers go out as strings, because GameServerProto reads every field "as string". Each action received is
// printed as one line "<action> <id> -> ok|fail: <reason>" before it is answered.
//
// Usage: GameServerStandIn [port, default 8080]. The daily rewards are the game's Resources/CSV/daily_reward.txt,
// looked for in the folders above the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

namespace GameServerStandIn
{
	static class Program
	{
		// The protocol this server speaks: the protocolVersion of the game's Resources/GameServerSetting.json.
		const string ProtocolVersion = "1";

		class User
		{
			public string id;
			public string name = "";
			// Issued by server_number; null while the id is only known as someone's friend or request receiver.
			public string key;
			public int saveNumber;
			public long updateTime;
			// [diamond, gold, maxHeart, skills] and the nine play stats of GameServerProto.GetGameData.
			public string[] userData = { "0", "0", "0", "" };
			public string[] gameData = Enumerable.Repeat("0", 9).ToArray();
			// level code -> [code, best score, lastBreakTime, unlockState, clearedGameMode]
			public SortedDictionary<int, string[]> levels = new SortedDictionary<int, string[]>();
			public HashSet<string> friends = new HashSet<string>();
			public int friendCheck;
			// [senderId, senderName, type, requestId, count, insertTime]
			public List<string[]> inbox = new List<string[]>();
			public int days;
			public long lastDay = -1;
			public long claimedDay = -1;
		}

		static Dictionary<string, User> users = new Dictionary<string, User>();
		// day -> [request type, min count, max count]
		static Dictionary<int, int[]> dailyRewards = new Dictionary<int, int[]>();
		static long clockShift;
		static int serial;
		static Random random = new Random();

		static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			LoadDailyRewards();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/");
			while(true)
				Handle(listener.GetContext());
		}

		static void Handle(HttpListenerContext context)
		{
			Dictionary<string, string> form = ReadForm(context.Request);
			Dictionary<string, object> reply = new Dictionary<string, object>();
			string line;
			try {
				object data = Dispatch(Field(form, "action"), form);
				reply["ret"] = true;
				reply["data"] = data;
				line = "ok";
			}
			catch(Exception e) {
				reply["ret"] = false;
				reply["reason"] = e.Message;
				line = "fail: " + e.Message;
			}
			string action, id;
			form.TryGetValue("action", out action);
			form.TryGetValue("id", out id);
			Console.WriteLine(action + " " + id + " -> " + line);

			byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply));
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		static object Dispatch(string action, Dictionary<string, string> form)
		{
			switch(action) {
			case "alive":
				return L(Now());
			case "server_number":
				return ServerNumber(form);
			case "purchase":
				return L(ProductId(Field(form, "receipt")));
			case "stand_in_clock":
				// Not a game action: a test moves the server's clock forward to make a run of days.
				clockShift += long.Parse(Field(form, "shift_sec"));
				return L(Now());
			}

			User u = Of(Field(form, "id"));
			if(u.key == null || Field(form, "key") != u.key)
				throw new Exception("unknown id or key: send server_number first");
			switch(action) {
			case "save_u":
				u.userData = Strings(Json(form, "data"));
				return Saved(u);
			case "save_lp":
				u.gameData = Strings(Json(form, "data_g"));
				StoreLevel(u, Strings(Json(form, "data_l")));
				return Saved(u);
			case "save_g":
				u.userData = Strings(Json(form, "data_u"));
				u.gameData = Strings(Json(form, "data_g"));
				foreach(JsonElement level in Json(form, "data_l").EnumerateArray())
					StoreLevel(u, Strings(level));
				return Saved(u);
			case "friend_list":
				return FriendRows(u);
			case "add_friend_list":
				foreach(string friendId in Strings(Json(form, "data"))) {
					if(friendId != u.id && u.friends.Add(friendId)) {
						Of(friendId).friends.Add(u.id);
						u.friendCheck++;
						Of(friendId).friendCheck++;
					}
				}
				return L(u.friendCheck.ToString(), FriendRows(u));
			case "level_scores_friend":
			case "level_scores_world":
				return LevelScores(u, int.Parse(Field(form, "code")), Field(form, "friend"));
			case "send_request":
				return SendRequest(u, Json(form, "data"));
			case "request_list":
				return u.inbox;
			case "remove_request":
			case "complete_request": {
				// data = [[[requestId], ...]]; the reply lists the ones that were held and are now gone.
				List<object> done = new List<object>();
				foreach(JsonElement item in Json(form, "data")[0].EnumerateArray()) {
					string requestId = item[0].GetString();
					if(u.inbox.RemoveAll(r => r[3] == requestId) > 0)
						done.Add(L(requestId));
				}
				return done;
			}
			case "check_daily_reward":
				Touch(u);
				return L(DayCount(u).ToString());
			case "daily_reward":
				return DailyReward(u);
			}
			throw new Exception("unknown action: " + action);
		}

		static object ServerNumber(Dictionary<string, string> form)
		{
			string version = Field(form, "version");
			if(version != ProtocolVersion)
				throw new Exception("invalid version: " + version + ", this server speaks " + ProtocolVersion);
			string id = Field(form, "id");
			if(id.Length == 0)
				throw new Exception("empty id");
			User u = Of(id);
			if(u.key == null)
				u.key = Guid.NewGuid().ToString("N");
			u.name = Field(form, "name");
			Touch(u);

			List<object> data = L(u.saveNumber.ToString(), u.friendCheck.ToString(), u.key, Now(), u.updateTime.ToString(), DayCount(u).ToString());
			// GameServerProto overwrites the local profile whenever [6] and [7] come, so they come only when the
			// server's copy is newer than the device's.
			if(u.saveNumber > 0 && int.Parse(Field(form, "local_num")) < u.saveNumber) {
				List<object> info = L("");
				info.AddRange(u.userData);
				info.AddRange(u.gameData);
				data.Add(info);
				data.Add(u.levels.Values.ToList());
			}
			return data;
		}

		static object LevelScores(User u, int code, string friend)
		{
			IEnumerable<User> players = users.Values.Where(p => p.key != null);
			if(friend == "1")
				players = players.Where(p => p == u || u.friends.Contains(p.id));
			List<object> rows = new List<object>();
			// Best first: the game ranks by list order.
			foreach(User p in players.Where(p => p.levels.ContainsKey(code)).OrderByDescending(p => long.Parse(p.levels[code][1])).ThenBy(p => p.id, StringComparer.Ordinal)) {
				string score = p.levels[code][1];
				rows.Add(friend == "1" ? L(p.id, score) : L(p.id, p.name, score));
			}
			return L(L(code.ToString(), friend), rows);
		}

		static object SendRequest(User u, JsonElement data)
		{
			// data = ["<type>", [[receiverId, requestId, "<count>"], ...]]
			string type = data[0].GetString();
			List<object> stored = new List<object>();
			foreach(JsonElement item in data[1].EnumerateArray()) {
				string[] receiver = Strings(item);
				List<string[]> inbox = Of(receiver[0]).inbox;
				// A request sent again (same id) is kept once.
				if(inbox.Exists(r => r[3] == receiver[1]))
					continue;
				inbox.Add(new string[] { u.id, u.name, type, receiver[1], receiver[2], Now() });
				stored.Add(L(receiver[0], receiver[1]));
			}
			return stored;
		}

		static object DailyReward(User u)
		{
			Touch(u);
			if(u.claimedDay == Today())
				throw new Exception("daily reward already received today");
			u.claimedDay = Today();
			int[] reward;
			if(dailyRewards.TryGetValue(u.days, out reward)) {
				string count = random.Next(reward[1], Math.Max(reward[1], reward[2]) + 1).ToString();
				u.inbox.Add(new string[] { "", "", reward[0].ToString(), "daily-" + (++serial), count, Now() });
			}
			return L(u.days.ToString());
		}

		static User Of(string id)
		{
			User u;
			if(!users.TryGetValue(id, out u)) {
				u = new User();
				u.id = id;
				users[id] = u;
			}
			return u;
		}

		static List<object> Saved(User u)
		{
			u.saveNumber++;
			u.updateTime = long.Parse(Now());
			return L(u.saveNumber.ToString());
		}

		static void StoreLevel(User u, string[] level)
		{
			int code = int.Parse(level[0]);
			string[] old;
			if(u.levels.TryGetValue(code, out old) && long.Parse(old[1]) > long.Parse(level[1]))
				level[1] = old[1];
			u.levels[code] = level;
		}

		static List<object> FriendRows(User u)
		{
			// [id, name, clearedLevel, totalScore] of each friend who has signed in here.
			List<object> rows = new List<object>();
			foreach(string friendId in u.friends) {
				User f = Of(friendId);
				if(f.key != null)
					rows.Add(L(f.id, f.name, f.gameData[0], f.gameData[5]));
			}
			return rows;
		}

		// The day count goes up by one on each following day the user is seen, and starts again at 1 after a
		// missed day or past the last day of the reward table.
		static void Touch(User u)
		{
			long today = Today();
			if(u.lastDay == today)
				return;
			u.days = (u.lastDay == today - 1 && dailyRewards.ContainsKey(u.days + 1)) ? u.days + 1 : 1;
			u.lastDay = today;
		}

		// 0 tells the game that today's reward is already received.
		static int DayCount(User u)
		{
			return (u.claimedDay == Today()) ? 0 : u.days;
		}

		static string Now()
		{
			return (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + clockShift).ToString();
		}

		static long Today()
		{
			return long.Parse(Now()) / 86400;
		}

		static string ProductId(string receipt)
		{
			// The store's receipt is JSON that names the product bought.
			string productId = null;
			JsonElement value;
			using(JsonDocument doc = JsonDocument.Parse(receipt)) {
				if(doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("productId", out value))
					productId = value.GetString();
			}
			if(string.IsNullOrEmpty(productId))
				throw new Exception("the receipt names no product");
			return productId;
		}

		static void LoadDailyRewards()
		{
			string path = null;
			for(DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null && path == null; dir = dir.Parent) {
				if(File.Exists(Path.Combine(dir.FullName, "Resources/CSV/daily_reward.txt")))
					path = Path.Combine(dir.FullName, "Resources/CSV/daily_reward.txt");
			}
			if(path == null) {
				Console.WriteLine("no Resources/CSV/daily_reward.txt: daily_reward gives nothing");
				return;
			}
			// day, itemType, min, max, sprite; the item types Gold, Diamond, Heart are the requests
			// DailyReward_Gold 2, DailyReward_Diamond 3, DailyReward_Heart 4.
			foreach(string line in File.ReadAllLines(path).Skip(1)) {
				string[] cells = line.Split('\t');
				int day;
				if(cells.Length < 4 || !int.TryParse(cells[0], out day))
					continue;
				string item = cells[1].Trim().ToLowerInvariant();
				int type = (item == "gold") ? 2 : (item == "diamond") ? 3 : 4;
				dailyRewards[day] = new int[] { type, int.Parse(cells[2]), int.Parse(cells[3]) };
			}
		}

		// The urlencoded body that WWWForm sends.
		static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			string body;
			using(StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			foreach(string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				string[] kv = pair.Split('=', 2);
				form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
			}
			return form;
		}

		static string Field(Dictionary<string, string> form, string name)
		{
			string value;
			if(!form.TryGetValue(name, out value))
				throw new Exception("missing field: " + name);
			return value;
		}

		static JsonElement Json(Dictionary<string, string> form, string name)
		{
			return JsonDocument.Parse(Field(form, name)).RootElement;
		}

		static string[] Strings(JsonElement array)
		{
			return array.EnumerateArray().Select(e => e.GetString()).ToArray();
		}

		static List<object> L(params object[] items)
		{
			return new List<object>(items);
		}
	}
}
