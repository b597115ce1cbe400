using System;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded video. The callback gets true only for a view watched to the end.
/// </summary>
public static class AdvertisementMgr {
	const string gameId = "YOUR_UNITY_ADS_GAME_ID";

	public static void Init() {
		if(!Advertisement.isInitialized) {
			Advertisement.Initialize(gameId);
		}
	}

	public static bool isAvailable {
		get { return Advertisement.IsReady(); }
	}

	public static void ShowAD(Action<bool> result) {
		ShowOptions options = new ShowOptions();
		options.resultCallback = (ShowResult showResult) => {
			result(showResult == ShowResult.Finished);
		};
		Advertisement.Show(options);
	}
}
