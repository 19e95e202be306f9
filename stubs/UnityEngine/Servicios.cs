// Stand-ins for the services the game calls through the engine: the social platform interface
// (filled by the Play Games stand-in), the ads service, which only prints that an ad was shown,
// and the UI namespace the game imports.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	/// <summary>Forwards every call to the active platform.</summary>
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public enum DebugLevel { NONE, ERROR, WARNING, INFO, DEBUG }

		private static bool inicializado;

		public static bool isSupported { get { return true; } }
		public static bool allowPrecache { get; set; }
		public static DebugLevel debugLevel { get; set; }

		internal static void Reiniciar()
		{
			inicializado = false;
		}

		public static void Initialize(string appId, bool testMode)
		{
			inicializado = true;
		}

		public static bool isReady()
		{
			return inicializado;
		}

		public static void Show()
		{
			Console.WriteLine("Advertisement: an ad was shown");
		}
	}
}

namespace UnityEngine.UI
{
	/// <summary>Imported by the game but not used; here so the namespace exists.</summary>
	public class Text : Behaviour
	{
	}
}
