// Stand-in for Unity Ads (rewarded video): once initialized an ad is always ready and reports a finished view at once.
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
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId)
		{
			isInitialized = true;
			Debug.Log("Advertisement.Initialize " + gameId);
		}

		public static bool IsReady()
		{
			return isInitialized;
		}

		public static void Show(ShowOptions options)
		{
			if (options != null && options.resultCallback != null)
				options.resultCallback(IsReady() ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
