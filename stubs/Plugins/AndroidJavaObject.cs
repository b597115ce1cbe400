// Stands in for Unity's AndroidJavaObject as the game's Java activity: it answers by messages to CubeZWarNative.
using System.Collections;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		// Purchases answer unpaid unless a test sets this.
		public static bool purchaseAnswersPaid;

		public void Call(string methodName, params object[] args)
		{
			Debug.Log(string.Format("Android {0}({1})", methodName, string.Join(", ", args)));
			string[] answer = null;
			switch (methodName)
			{
			case "InAppInit":
				JsonObject items = new JsonObject();
				foreach (string sku in (string[])args[2])
				{
					items[sku] = new JsonObject { ["Title"] = sku, ["Type"] = "inapp", ["Price"] = "$0.99" };
				}
				answer = new string[] { "InAppInitResult", new JsonObject { ["Result"] = "0", ["items"] = items }.ToJsonString() };
				break;
			case "InAppBuyItem":
				answer = purchaseAnswersPaid
					? new string[] { "InAppBuyItemResult", "0", "InAppConsumeResult", "{\"Result\":\"0\"}" }
					: new string[] { "InAppBuyItemResult", "-1" };
				break;
			case "CashRestoration":
				answer = new string[] { "CashRestorationResult", "0" };
				break;
			}
			if (answer != null)
			{
				CubeZWarNative native = Object.FindObjectOfType<CubeZWarNative>();
				native.StartCoroutine(Answer(native.gameObject, answer));
			}
		}

		// The Java side answers later: each message comes a frame after the previous one, once the
		// caller has stored its callback.
		private static IEnumerator Answer(GameObject target, string[] messages)
		{
			for (int i = 0; i < messages.Length; i += 2)
			{
				yield return null;
				target.SendMessage(messages[i], messages[i + 1]);
			}
		}
	}
}
