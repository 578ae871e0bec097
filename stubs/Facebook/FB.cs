// Stand-in for the Facebook SDK's FB: no sign-in service here; each call answers at once through the
// caller's callback, as the user chose (the test hook `answer`: done, cancelled or an error).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (answer == Answer.Done) { IsLoggedIn = true; grantedPermissions = permissions == null ? new string[0] : permissions.ToArray(); }
			if (callback != null) callback(Answered("{\"login\":" + (answer == Answer.Done ? "true" : "false") + "}", null));
		}

		public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			if (callback != null) callback(Answered("{\"shared\":\"" + contentURL + "\"}", "post_" + Guid.NewGuid().ToString("N")));
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				if (callback != null) callback(Answered("{\"invited\":\"" + appLinkUrl + "\"}", null));
			}
		}

		static Result Answered(string raw, string postId)
		{
			if (answer == Answer.Cancelled) return new Result("{\"cancelled\":true}", null, true, null);
			if (answer == Answer.Error) return new Result("{\"error\":\"failed\"}", null, false, "failed");
			return new Result(raw, postId, false, null);
		}

		// ---- The stand-in's own test hooks (no such members in the real package) ----
		public enum Answer { Done, Cancelled, Error }

		/// <summary>What the user does in the next dialogs (login, share, invite).</summary>
		public static Answer answer;

		/// <summary>The read permissions the user granted at the last login.</summary>
		public static string[] grantedPermissions { get; private set; }

		/// <summary>Back to a new process's state.</summary>
		public static void ResetStandIn() { IsInitialized = IsLoggedIn = false; answer = Answer.Done; grantedPermissions = null; }
	}
}
