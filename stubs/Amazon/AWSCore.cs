// Stands in for the AWS Mobile SDK for Unity's core (Amazon, Amazon.Runtime): plain settings, and the local store behind the replaced services.
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.StandIn;

namespace Amazon
{
	public static class AWSConfigs
	{
		public enum HttpClientOption { UnityWWW, UnityWebRequest }

		public static HttpClientOption HttpClient { get; set; }
	}

	public class RegionEndpoint
	{
		public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");
		public static readonly RegionEndpoint USWest1 = new RegionEndpoint("us-west-1");
		public static readonly RegionEndpoint USWest2 = new RegionEndpoint("us-west-2");
		public static readonly RegionEndpoint EUCentral1 = new RegionEndpoint("eu-central-1");

		RegionEndpoint(string systemName) { SystemName = systemName; }

		public string SystemName { get; private set; }
	}

	public static class UnityInitializer
	{
		/// <summary>The replaced services post their callbacks to the engine's frame loop, so nothing is attached.</summary>
		public static void AttachToGameObject(GameObject gameObject) { }
	}

	/// <summary>The services' data: JSON files under persistentDataPath/aws, read and written on every call.</summary>
	internal static class AwsStore
	{
		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.Indented };

		public static string PathOf(params string[] parts) { return Path.Combine(Application.persistentDataPath, "aws", Path.Combine(parts)); }

		public static string FileName(string id) { return id.Replace(':', '_'); }

		public static T Load<T>(string path) where T : new()
		{
			return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path), Settings) ?? new T() : new T();
		}

		public static void Save(string path, object value)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonConvert.SerializeObject(value, Settings));
		}

		/// <summary>A service call: it runs on a later frame, then done gets its error (null on success). With no network it fails.</summary>
		public static void Run(Action work, Action<Exception> done)
		{
			Engine.Post(() =>
			{
				Exception error = Application.internetReachability == NetworkReachability.NotReachable
					? new Runtime.AmazonServiceException("Unable to reach the service: no network connection.") : null;
				if (error == null)
					try { work(); } catch (Runtime.AmazonServiceException e) { error = e; }
				done(error);
			});
		}
	}
}

namespace Amazon.Runtime
{
	public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> result);

	public class AmazonServiceResult<TRequest, TResponse>
	{
		public AmazonServiceResult(TRequest request, TResponse response, Exception exception)
		{
			Request = request;
			Response = response;
			Exception = exception;
		}

		public TRequest Request { get; private set; }
		public TResponse Response { get; private set; }
		public Exception Exception { get; private set; }
	}

	public class AmazonServiceException : Exception
	{
		public AmazonServiceException(string message) : base(message) { }
	}
}
