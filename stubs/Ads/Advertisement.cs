// Stand-in for Unity Ads' classic API (UnityEngine.Advertisements). Not the real SDK and nothing is
// fetched: it serves finished test ads only after Initialize in test mode; otherwise no ad is ever ready
// and Show answers Failed. Every show is logged.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		private static bool testMode;

		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
			Advertisement.testMode = testMode;
			Debug.Log("Ads initialised, game " + gameId + (testMode ? ", test mode" : ""));
		}

		/// <summary>
		/// True only after Initialize in test mode.
		/// </summary>
		public static bool IsReady(string placementId = null)
		{
			return isInitialized && testMode;
		}

		/// <summary>
		/// Plays a test ad to its end at once (Finished) when one is ready, else answers Failed.
		/// </summary>
		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
			Debug.Log("Ad shown for placement " + placementId + ": " + result);
			if (options != null && options.resultCallback != null)
				options.resultCallback(result);
		}
	}
}
