// Stand-in for Unity's runtime services: Time, Application, Input, Screen, Debug, PlayerPrefs, JsonUtility, Resources, QualitySettings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27, A = 97, S = 115 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Counts only the steps passed to Advance and not wall-clock time, unlike Unity, where
		/// this value keeps rising in real time.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale = 1;
		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			time += deltaTime;
			unscaledTime += step;
		}
		internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0; frameCount = 0; timeScale = 1; }
	}

	public static class Application
	{
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string version = "1.0.0";
		public static bool isPlaying { get { return true; } }
		public static void LoadLevel(int index) { Engine.LoadLevel(index); }
		public static void Quit() { Engine.Quit(); }
		/// <summary>
		/// Only logs the address; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		/// <summary>
		/// Checks the same pressed set as GetKeyDown, so a key reads as released in the same frame
		/// it is pressed. Unity reports release only in the frame the key goes up.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return pressed.Contains(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed, settable values; Unity reports the size of the real display or window.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Ignores the level; Unity switches to the quality settings at that index.
		/// </summary>
		public static void SetQualityLevel(int index) { }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.log(Convert.ToString(message, System.Globalization.CultureInfo.InvariantCulture)); }
		public static void LogError(object message)
		{
			Engine.errors.Add(Convert.ToString(message));
			Engine.log("Error: " + message);
		}
		public static void LogException(Exception e) { LogError(e.ToString()); }
	}

	// Kept in memory and written to <GAME_DATA_DIR or ./save>/PlayerPrefs.json on every change, so values survive a restart.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "save", "PlayerPrefs.json"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return values;
			}
		}
		internal static void Reload() { values = null; }
		static void Set(string key, string value) { Values[key] = value; Save(); }
		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key); return v == null ? defaultValue : int.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
		public static float GetFloat(string key, float defaultValue = 0) { string v = Get(key); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
	}

	// Public and [SerializeField] fields only, as Unity's JsonUtility.
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver
			{
				Modifiers = { info =>
				{
					if (info.Kind != JsonTypeInfoKind.Object) return;
					foreach (JsonPropertyInfo p in info.Properties.ToArray())
						if (!(p.AttributeProvider is System.Reflection.FieldInfo)) info.Properties.Remove(p);
				} }
			}
		};
		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}
	public class AudioClip : Object
	{
	}
	public class Sprite : Object { }

	// Reads what the build ships under Resources/ (text as TextAsset, placeholder files as AudioClip or Sprite by folder)
	// and what the host registered with Engine.RegisterAsset.
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load<Object>(path); }
		public static T Load<T>(string path) where T : Object
		{
			Object asset;
			if (Engine.assets.TryGetValue(path, out asset)) return asset as T;
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			return file == null ? null : FromFile(file) as T;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string prefix = path.TrimEnd('/') + "/";
			List<Object> list = Engine.assets.Where(a => a.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).Select(a => a.Value).ToList();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir)) list.AddRange(Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(FromFile));
			return list.OfType<T>().ToArray();
		}

		static Object FromFile(string file)
		{
			Object asset;
			if (cache.TryGetValue(file, out asset)) return asset;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".csv" || ext == ".txt" || ext == ".json") asset = new TextAsset { text = File.ReadAllText(file) };
			else if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") asset = new AudioClip();
			else asset = new Sprite();
			asset.name = Path.GetFileNameWithoutExtension(file);
			return cache[file] = asset;
		}

		public static void UnloadAsset(Object asset)
		{
			foreach (var e in cache.Where(e => e.Value == asset).ToList()) cache.Remove(e.Key);
		}
		/// <summary>
		/// Unloads nothing and returns an operation at once.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class AsyncOperation : YieldInstruction
	{
	}
}
