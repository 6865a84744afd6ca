// Stand-in for the Facebook sign-in SDK: only the members this game calls; one stand-in user, its score kept in memory.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST }

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
	}

	public interface IGraphResult : IResult { }

	public interface ILoginResult : IResult { }

	public interface IShareResult : IResult { }

	class Result : IGraphResult, ILoginResult, IShareResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
		public IEnumerable<string> Permissions { get; internal set; }
	}

	public static class FB
	{
		const string StandInUserId = "1000";
		static string score;

		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			AccessToken.CurrentAccessToken = new AccessToken { UserId = StandInUserId, Permissions = permissions };
			callback(new Result { RawResult = "{}" });
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
		{
			string answer;
			if (method == HttpMethod.POST)
			{
				score = formData["score"];
				answer = "{\"success\":true}";
			}
			else if (score == null)
				answer = "{\"data\":[]}";
			else
				answer = "{\"data\":[{\"user\":{\"id\":\"" + StandInUserId + "\"},\"score\":" + score + "}]}";
			callback(new Result { RawResult = answer });
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			UnityEngine.Debug.Log("FeedShare: " + linkDescription);
			callback(new Result { RawResult = "{}" });
		}
	}
}
