using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Signs the player in and reports the stage achievements.
/// </summary>
public class GPGSMng
{
    static GPGSMng instance;

    // Achievement ids for reaching stages 1 to 10.
    const string STAGE_1 = "ACHIEVEMENT_STAGE_1";
    const string STAGE_2 = "ACHIEVEMENT_STAGE_2";
    const string STAGE_3 = "ACHIEVEMENT_STAGE_3";
    const string STAGE_4 = "ACHIEVEMENT_STAGE_4";
    const string STAGE_5 = "ACHIEVEMENT_STAGE_5";
    const string STAGE_6 = "ACHIEVEMENT_STAGE_6";
    const string STAGE_7 = "ACHIEVEMENT_STAGE_7";
    const string STAGE_8 = "ACHIEVEMENT_STAGE_8";
    const string STAGE_9 = "ACHIEVEMENT_STAGE_9";
    const string STAGE_10 = "ACHIEVEMENT_STAGE_10";
    static readonly string[] stageAchievements = { STAGE_1, STAGE_2, STAGE_3, STAGE_4, STAGE_5, STAGE_6, STAGE_7, STAGE_8, STAGE_9, STAGE_10 };

    public static GPGSMng GetInstance()
    {
        if (instance == null)
        {
            instance = new GPGSMng();
        }
        return instance;
    }

    public void Login()
    {
        if (!Social.localUser.authenticated)
        {
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate((bool success) => { });
        }
    }

    /// <summary>
    /// Every stage achievement up to the best stage reached, ten at most, is reported complete.
    /// </summary>
    public void ReportAchievements()
    {
        int best = EncryptedPlayerPrefs.GetInt("BestStage", 0);
        for (int i = 0; i < best && i < stageAchievements.Length; i++)
        {
            Social.ReportProgress(stageAchievements[i], 100.0, (bool success) => { });
        }
    }
}
