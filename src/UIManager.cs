using UnityEngine;

/// <summary>
/// Opens and closes the menu panels and windows, and shows the ad banner when its counter runs out.
/// </summary>
public class UIManager : MonoBehaviour
{
    public GameObject option;
    public GameObject shop;
    public GameObject credit;
    public GameObject record;
    public GameObject exitWindow;
    public GameObject buy, buyEng;
    public GameObject adBanner;

    void Awake()
    {
        EncryptedPlayerPrefs.keys = new string[] { "KEY_PLACEHOLDER_0", "KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4" };

        GPGSMng.GetInstance().Login();
    }

    public void OpenOption(bool open)
    {
        option.SetActive(open);
    }

    public void OpenShop(bool open)
    {
        shop.SetActive(open);
    }

    public void OpenCredit(bool open)
    {
        credit.SetActive(open);
    }

    public void OpenRecord(bool open)
    {
        record.SetActive(open);
    }

    public void BuyClose()
    {
        buy.SetActive(false);
        buyEng.SetActive(false);
    }

    /// <summary>
    /// Escape: the exit window in the main scene, back to the main scene from play. Every button
    /// calls this in the same frame, so it must not matter how often it runs.
    /// </summary>
    public void Exit()
    {
        if (Application.loadedLevelName == "Main")
        {
            exitWindow.SetActive(true);
        }
        else
        {
            Application.LoadLevel("Main");
        }
    }

    /// <summary>
    /// The turret sends this every 2 s in the main scene.
    /// </summary>
    void AdCheck()
    {
        if (EncryptedPlayerPrefs.GetInt("AdvCounter", 0) < 0)
        {
            EncryptedPlayerPrefs.SetInt("AdvCounter", 30);
            adBanner.SetActive(true);
        }
    }
}
