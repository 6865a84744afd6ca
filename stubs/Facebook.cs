// Stand-in for the Facebook sign-in SDK: only the members this game calls; one stand-in user, its score kept in memory.
using System;
using System.Collections.Generic;
namespace Facebook.Unity {
public delegate void FacebookDelegate<T>(T result) where T : IResult;
public enum HttpMethod { GET, POST }
public interface IResult { string Error { get; } string RawResult { get; } }
public interface IGraphResult : IResult { }
public interface ILoginResult : IResult { }
public interface IShareResult : IResult { }
class Result : IGraphResult, ILoginResult, IShareResult { public string Error { get; set; } public string RawResult { get; set; } }
public class AccessToken {
	public static AccessToken CurrentAccessToken { get; internal set; }
	public string UserId { get; internal set; }
	public IEnumerable<string> Permissions { get; internal set; }
}
public static class FB {
	const string Id = "1000";
	static string score;
	public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;
	public static void LogInWithReadPermissions(IEnumerable<string> perms, FacebookDelegate<ILoginResult> cb) {
		AccessToken.CurrentAccessToken = new AccessToken { UserId = Id, Permissions = perms };
		cb(new Result { RawResult = "{}" });
	}
	public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> cb, IDictionary<string, string> formData = null) {
		if (method == HttpMethod.POST) score = formData["score"];
		cb(new Result { RawResult = method == HttpMethod.POST ? "{\"success\":true}" : score == null ? "{\"data\":[]}"
			: "{\"data\":[{\"user\":{\"id\":\"" + Id + "\"},\"score\":" + score + "}]}" });
	}
	public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback) {
		UnityEngine.Debug.Log("FeedShare: " + linkDescription);
		callback(new Result { RawResult = "{}" });
	}
}
}
