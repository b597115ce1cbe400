// Stand-in for Google Play Games: sign-in always succeeds, achievements are kept in a list, saved games are files under <GAME_DATA_DIR or save>/cloud.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

		public List<string> achievements = new List<string>();

		LocalUser user = new LocalUser();

		public ILocalUser localUser
		{
			get { return user; }
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void SignOut()
		{
			user.authenticated = false;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool success = user.authenticated;
			if (success && progress >= 100 && !achievements.Contains(achievementID))
			{
				achievements.Add(achievementID);
				Debug.Log("Achievement unlocked: " + achievementID);
			}
			if (callback != null) callback(success);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Achievements: " + string.Join(", ", achievements));
		}

		static string CloudPath(string name)
		{
			string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			return Path.Combine(string.IsNullOrEmpty(dir) ? "save" : dir, "cloud", name);
		}

		// Saved games need a signed-in user.
		public void SaveGame(string name, string data, Action<bool> callback)
		{
			if (user.authenticated)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(CloudPath(name)));
				File.WriteAllText(CloudPath(name), data);
			}
			if (callback != null) callback(user.authenticated);
		}

		// Answers false with null when signed out or when nothing was saved under that name.
		public void LoadGame(string name, Action<bool, string> callback)
		{
			bool found = user.authenticated && File.Exists(CloudPath(name));
			callback(found, found ? File.ReadAllText(CloudPath(name)) : null);
		}

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback(true);
			}
		}
	}
}
