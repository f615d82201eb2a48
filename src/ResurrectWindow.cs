using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The revive window: a watched ad brings the player back once; closing it otherwise ends the run.
/// </summary>
public class ResurrectWindow : MonoBehaviour
{
    public GameObject player;
    bool watched = false;

    void ShowAD()
    {
        Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = AdResult });
    }

    void AdResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            watched = true;
            EncryptedPlayerPrefs.SetInt("ADResurrect", 1);
            player.SendMessage("Resurrect");
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        if (!watched)
        {
            player.SendMessage("ShowReport");
        }
    }
}
