// Stands in for Unity's engine: web requests, made for real over HTTP without holding up the frames.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		readonly Task<byte[]> request;

		public WWW(string url)
		{
			this.url = url;
			// GAME_WEB points the requests at another server (scheme and host), such as one on this machine.
			string server = Environment.GetEnvironmentVariable("GAME_WEB");
			request = Application.internetReachability == NetworkReachability.NotReachable
				? Task.FromException<byte[]>(new HttpRequestException("Cannot resolve destination host"))
				: client.GetByteArrayAsync(string.IsNullOrEmpty(server) ? url : server.TrimEnd('/') + new Uri(url).PathAndQuery);
		}

		public string url { get; }
		public bool isDone => request.IsCompleted;
		public override bool keepWaiting => !request.IsCompleted;
		public float progress => isDone ? 1f : 0f;

		public string error => !request.IsCompleted ? null
			: request.IsFaulted ? (request.Exception.GetBaseException().Message)
			: request.IsCanceled ? "Request timeout" : null;

		public byte[] bytes => request.IsCompletedSuccessfully ? request.Result : new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(bytes);

		public void Dispose() { }
	}
}
