// Stands in for the iTween plug-in: ValueTo tweens a float and reports it to its object by SendMessage.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutQuad,
	}

	private float from;

	private float to;

	private float time;

	private float elapsed;

	private EaseType easeType;

	private string onUpdate;

	private string onComplete;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.from = System.Convert.ToSingle(args["from"]);
		tween.to = System.Convert.ToSingle(args["to"]);
		tween.time = (args["time"] != null) ? System.Convert.ToSingle(args["time"]) : 1f;
		// A missing easetype gives linear here, while iTween defaults to easeOutExpo and also
		// accepts the name as a string.
		tween.easeType = (args["easetype"] is EaseType) ? (EaseType)args["easetype"] : EaseType.linear;
		tween.onUpdate = args["onupdate"] as string;
		tween.onComplete = args["oncomplete"] as string;
	}

	private void Update()
	{
		elapsed += Time.deltaTime;
		float t = (time > 0f) ? Mathf.Clamp01(elapsed / time) : 1f;
		float eased = (easeType == EaseType.easeOutQuad) ? t * (2f - t) : t;
		if (onUpdate != null)
		{
			gameObject.SendMessage(onUpdate, from + (to - from) * eased, SendMessageOptions.DontRequireReceiver);
		}
		if (t >= 1f)
		{
			Destroy(this);
			if (onComplete != null)
			{
				gameObject.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
