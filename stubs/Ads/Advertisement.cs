// Stand-in for the engine's ads service (UnityEngine.Advertisements): unsupported by default (ads are
// off in this build); when the test hook `isSupported` is set, an initialized service is ready and a
// show ends with the test hook `result` (the user watched, skipped, or it failed).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool initialized;

		public static void Initialize(string gameId) { initialized = isSupported; }

		public static bool IsReady(string placementId) { return initialized; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(initialized ? result : ShowResult.Failed);
		}

		// ---- The stand-in's own test hooks (no such members in the real package) ----

		/// <summary>Whether the platform supports the ads service.</summary>
		public static bool isSupported;
		/// <summary>How the next shows end.</summary>
		public static ShowResult result = ShowResult.Finished;

		/// <summary>Back to a new process's state.</summary>
		public static void ResetStandIn() { initialized = isSupported = false; result = ShowResult.Finished; }
	}
}
