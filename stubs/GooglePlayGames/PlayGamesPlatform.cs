// Stand-in for the Play Games plug-in: sign-in succeeds unless the environment variable
// PLAYGAMES_SIN_CUENTA is 1 (a device with no account). It keeps the achievements unlocked and the
// best score of each board, prints a line when an achievement is first unlocked or a board's best
// score changes, and lists them when shown.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			/// <summary>
			/// Saved games are not switched on in this stub: the builder returns itself unchanged,
			/// and Build gives a configuration with no settings.
			/// </summary>
			public Builder EnableSavedGames()
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		private static PlayGamesPlatform instancia = new PlayGamesPlatform();
		private static List<string> logros = new List<string>();
		private static Dictionary<string, long> puntajes = new Dictionary<string, long>();
		private bool autenticado;

		internal static void Reiniciar()
		{
			instancia = new PlayGamesPlatform();
			logros = new List<string>();
			puntajes = new Dictionary<string, long>();
		}

		/// <summary>
		/// The configuration is ignored in this stub, whereas the plug-in keeps it for the platform
		/// instance it sets up.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = instancia;
			return instancia;
		}

		public ILocalUser localUser { get { return this; } }

		public void Authenticate(Action<bool> callback)
		{
			autenticado = Environment.GetEnvironmentVariable("PLAYGAMES_SIN_CUENTA") != "1";
			Console.WriteLine(autenticado ? "Play Games: signed in" : "Play Games: sign-in failed, no account on this device");
			callback(autenticado);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (autenticado && progress >= 100.0 && !logros.Contains(achievementID))
			{
				logros.Add(achievementID);
				Console.WriteLine("Play Games: achievement unlocked " + achievementID);
			}
			callback(autenticado);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (autenticado && (!puntajes.TryGetValue(board, out long mejor) || score > mejor))
			{
				puntajes[board] = score;
				Console.WriteLine("Play Games: best score on " + board + " is now " + score);
			}
			callback(autenticado);
		}

		public void ShowAchievementsUI()
		{
			Console.WriteLine("Play Games: achievements (" + logros.Count + "): " + string.Join(", ", logros));
		}

		public void ShowLeaderboardUI()
		{
			List<string> lineas = new List<string>();
			foreach (KeyValuePair<string, long> p in puntajes)
				lineas.Add(p.Key + " " + p.Value);
			Console.WriteLine("Play Games: leaderboards (" + puntajes.Count + "): " + string.Join(", ", lineas));
		}
	}
}
