// Stand-in for Unity's WWW: a real HTTP request (GET, or POST of a form), run in the background and waited for at isDone.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly Task task;
		string textValue = "";
		string errorValue;
		byte[] bytesValue = new byte[0];
		volatile bool done;

		public readonly string url;

		public WWW(string url) : this(url, (WWWForm)null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Run(form);
		}

		async Task Run(WWWForm form)
		{
			try {
				HttpResponseMessage response;
				if(form == null)
					response = await client.GetAsync(url).ConfigureAwait(false);
				else
					response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
				bytesValue = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				textValue = System.Text.Encoding.UTF8.GetString(bytesValue);
				if(!response.IsSuccessStatusCode)
					errorValue = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch(Exception ex) {
				errorValue = ex.GetBaseException().Message;
			}
			done = true;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		// Each look waits up to one frame's length of real time for the answer, so a quick answer comes on the same
		// simulated frame in every run, and a server that does not answer lets simulated time run on.
		public bool isDone
		{
			get
			{
				task.Wait(TimeSpan.FromSeconds(Engine.frameTime));
				return done;
			}
		}

		public string text
		{
			get { return done ? textValue : ""; }
		}

		public byte[] bytes
		{
			get { return done ? bytesValue : new byte[0]; }
		}

		public string error
		{
			get { return done ? errorValue : null; }
		}

		public int bytesDownloaded
		{
			get { return done ? bytesValue.Length : 0; }
		}

		public void Dispose()
		{
		}
	}
}
