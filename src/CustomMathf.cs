using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class CustomMathf {

	/// <summary>
	/// Splits on commas outside double quotes. Quotes are removed and "" inside a quoted part is one ".
	/// An empty entry becomes defaultValue when given, else "" when keepEmpty, else is dropped.
	/// </summary>
	public static T[] SplitCsvLine<T>(string line, bool keepEmpty = false, string defaultValue = null) {
		List<T> result = new List<T>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for(int i = 0; i <= line.Length; i++) {
			if(i == line.Length || (line[i] == ',' && !quoted)) {
				string value = cell.Length == 0 ? defaultValue : cell.ToString();
				if(value == null && keepEmpty) {
					value = string.Empty;
				}
				if(value != null) {
					result.Add((T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture));
				}
				cell.Length = 0;
			}
			else if(line[i] == '"') {
				if(quoted && i + 1 < line.Length && line[i + 1] == '"') {
					cell.Append('"');
					i++;
				}
				else {
					quoted = !quoted;
				}
			}
			else {
				cell.Append(line[i]);
			}
		}
		return result.ToArray();
	}

	// The clone keeps the prefab's own transform.
	public static T Instantiate<T>(Object original) where T : Object {
		return GetObject<T>(Object.Instantiate(original) as GameObject);
	}

	// The clone sits at the parent's origin, with the prefab's own scale.
	public static T Instantiate<T>(Object original, Transform parent) where T : Object {
		GameObject go = Object.Instantiate(original) as GameObject;
		Vector3 scale = go.transform.localScale;
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = scale;
		return GetObject<T>(go);
	}

	public static T Instantiate<T>(Object original, Vector3 position) where T : Object {
		GameObject go = Object.Instantiate(original) as GameObject;
		go.transform.position = position;
		return GetObject<T>(go);
	}

	public static T Instantiate<T>(Object original, Vector3 position, Quaternion rotation) where T : Object {
		return GetObject<T>(Object.Instantiate(original, position, rotation) as GameObject);
	}

	static T GetObject<T>(GameObject go) where T : Object {
		return typeof(T) == typeof(GameObject) ? go as T : go.GetComponent<T>();
	}

	public static string StringFormat(string format, params object[] args) {
		return string.Format(format, args);
	}

	/// <summary>
	/// criProbability is a fraction (0.1 = 10 %), criDamage a multiplier (1.5 = 150 %).
	/// </summary>
	public static bool CriticalDamage(ref int damage, float criProbability, float criDamage) {
		if(UnityEngine.Random.value < criProbability) {
			damage = (int)(damage * criDamage);
			return true;
		}
		return false;
	}

	// Returns a key with the probability weight / sum of weights.
	public static T WeightedRandomizer<T>(Dictionary<T, int> weights) {
		int sum = 0;
		foreach(int weight in weights.Values) {
			sum += weight;
		}
		int pick = UnityEngine.Random.Range(0, sum);
		foreach(KeyValuePair<T, int> pair in weights) {
			if(pick < pair.Value) {
				return pair.Key;
			}
			pick -= pair.Value;
		}
		return default(T);
	}

	// The only writer of Time.timeScale.
	public static void SetTimeScale(float scale) {
		Time.timeScale = scale;
	}

	// Seconds as "m:ss".
	public static string GetCountString(float time) {
		int seconds = Mathf.FloorToInt(time);
		return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
	}
}
