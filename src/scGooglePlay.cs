/*
 * Wraps Google Play Games through Unity's Social API. Inicializar configures the platform with
 * saved games enabled, activates it, and signs the user in. Achievement and score reports are
 * skipped until sign-in succeeds, and the two Mostrar methods retry sign-in instead of opening
 * their UI.
 */
using UnityEngine;
using GooglePlayGames;

public class scGooglePlay : MonoBehaviour
{
	private bool inicializado;
	
	public void Inicializar()
	{
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
		
		// The callback refreshes key achievements through the progress manager whether or not
		// sign-in succeeded.
		Social.localUser.Authenticate((bool success) => { inicializado = success; scJuego.getInstancia().getProgressManager().RefrescarLogrosLlaves(); });
	}
	
	public void GuardarLogro(string achievementId)
	{
		if (inicializado)
		{
			// A progress of 100.0 reports the achievement as fully unlocked; the result is
			// ignored.
			Social.ReportProgress(achievementId, 100.0, (bool success) => {});
		}
	}
	
	public void MostrarLogros()
	{
		if (inicializado)
		{
			Social.ShowAchievementsUI();
		} 
		else
		{
			Inicializar();
		}
	}
	
	public void GuardarPuntaje(string aLeaderBoardId, int score)
	{
		if (inicializado)
		{
			Social.ReportScore(score, aLeaderBoardId, (bool success) => {});
		}
	}
	
	public void MostrarPuntajes()
	{
		if (inicializado)
		{
			Social.ShowLeaderboardUI();
		} 
		else
		{
			Inicializar();
		}
	}
}
