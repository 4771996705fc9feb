// Stand-in for the social network's sign-in SDK (a Facebook-like service) that SNS talks to. No network: it
// signs in the local user of SignIn/SignIn.json beside the build and answers that file's friends (installed or
// not), blank profile pictures, app requests with request ids, feed posts and likes, kept in memory. The
// session is kept in PlayerPrefs, as the SDK keeps it on the device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SignIn
{
	public static class SignInService
	{
		const string SessionKey = "SignIn.session";

		public static string dataFile = Path.Combine(AppContext.BaseDirectory, "SignIn", "SignIn.json");
		/// <summary>Set only by a test's own call: the next Login is refused.</summary>
		public static bool refuseNextLogin;
		public static readonly List<string> feedPosts = new List<string>();
		public static readonly List<string> likes = new List<string>();
		public static readonly Dictionary<string, string[]> requests = new Dictionary<string, string[]>();

		static SignInUser localUser;
		static readonly List<SignInUser> friends = new List<SignInUser>();
		static int requestCount;

		/// <summary>The signed-in user, null when signed out.</summary>
		public static SignInUser user { get; private set; }

		public static void Init(Action<bool> onInitComplete)
		{
			friends.Clear();
			using(JsonDocument doc = JsonDocument.Parse(File.ReadAllText(dataFile))) {
				localUser = Read(doc.RootElement.GetProperty("user"));
				foreach(JsonElement e in doc.RootElement.GetProperty("friends").EnumerateArray())
					friends.Add(Read(e));
			}
			user = PlayerPrefs.GetString(SessionKey) == localUser.id ? localUser : null;
			Debug.Log("SignIn.Init: session " + (user != null ? user.id : "none"));
			onInitComplete(user != null);
		}

		static SignInUser Read(JsonElement e)
		{
			JsonElement installed;
			return new SignInUser {
				id = e.GetProperty("id").GetString(),
				name = e.GetProperty("name").GetString(),
				installed = e.TryGetProperty("installed", out installed) && installed.GetBoolean(),
			};
		}

		public static void Login(Action<bool> callback)
		{
			user = refuseNextLogin ? null : localUser;
			refuseNextLogin = false;
			PlayerPrefs.SetString(SessionKey, user != null ? user.id : "");
			Debug.Log("SignIn.Login: " + (user != null ? user.id + " " + user.name : "refused"));
			callback(user != null);
		}

		public static void Logout()
		{
			Debug.Log("SignIn.Logout");
			user = null;
			PlayerPrefs.DeleteKey(SessionKey);
		}

		public static List<SignInUser> Friends(int limit)
		{
			if(user == null)
				return new List<SignInUser>();
			return friends.GetRange(0, Math.Min(limit, friends.Count));
		}

		public static Texture2D Picture(string id, int width, int height)
		{
			return new Texture2D(width, height) { name = id };
		}

		/// <summary>Sends one request to the given ids; answers its request id, or null when signed out.</summary>
		public static string AppRequest(string message, string[] to)
		{
			if(user == null || to.Length == 0)
				return null;
			string requestId = user.id + "_" + (++requestCount);
			requests[requestId] = to;
			Debug.Log("SignIn.AppRequest " + requestId + " (" + message + ") to " + string.Join(", ", to));
			return requestId;
		}

		public static void DeleteRequest(string requestId)
		{
			Debug.Log("SignIn.DeleteRequest " + requestId);
			requests.Remove(requestId);
		}

		public static bool Feed(string link, string picture, string name, string caption, string description)
		{
			if(user == null)
				return false;
			string post = name + " | " + caption + " | " + description + " | " + link + " | " + picture;
			Debug.Log("SignIn.Feed " + post);
			feedPosts.Add(post);
			return true;
		}

		public static bool Like(string link)
		{
			if(user == null)
				return false;
			Debug.Log("SignIn.Like " + link);
			likes.Add(link);
			return true;
		}
	}
}
