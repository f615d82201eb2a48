/*
 * Fills the records screen once in Awake from saved totals. Second counts are formatted as minutes
 * : seconds, and coin counts are divided by 17645. All six texts are shown or hidden along with
 * the component's enabled state.
 */
using UnityEngine;
using UnityEngine.UI;

public class Record : MonoBehaviour
{
    public Text bestTime;
    public Text totalTime;
    public Text bestCoin;
    public Text totalCoin;
    public Text playCount;
    public Text perfectCount;

    void Awake()
    {
        EncryptedPlayerPrefs.keys = new string[5];
        EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_0";
        EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_1";
        EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_2";
        EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_3";
        EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_4";

        int time = EncryptedPlayerPrefs.GetInt("BestTimer", 0);
        string s = "";
        // Pads the seconds to two digits, so 125 seconds shows as 2 : 05 and 600 as 10 : 00.
        if (time % 60 < 10)
        {
            s = "0" + time % 60;
        }
        else
        {
            s = time % 60 + "";
        }
        bestTime.text = time / 60 + " : " + s;

        time = EncryptedPlayerPrefs.GetInt("TotalTimer", 0);
        if (time % 60 < 10)
        {
            s = "0" + time % 60;
        }
        else
        {
            s = time % 60 + "";
        }
        totalTime.text = time / 60 + " : " + s;

        // Integer division drops the remainder, so any stored value under 17645 shows as 0.
        bestCoin.text = EncryptedPlayerPrefs.GetInt("BestCoin", 0) / 17645 + "";
        totalCoin.text = EncryptedPlayerPrefs.GetInt("TotalCoin", 0) / 17645 + "";

        playCount.text = EncryptedPlayerPrefs.GetInt("PlayCount", 0) + "";
        perfectCount.text = EncryptedPlayerPrefs.GetInt("TotalPerfect", 0) + "";
    }

    /// <summary>
    /// The texts follow this component's enabled state, so turning the component off hides every
    /// record without touching the saved values.
    /// </summary>
    private void OnEnable()
    {
        bestTime.enabled = true;
        totalTime.enabled = true;
        bestCoin.enabled = true;
        totalCoin.enabled = true;
        playCount.enabled = true;
        perfectCount.enabled = true;
    }

    private void OnDisable()
    {
        bestTime.enabled = false;
        totalTime.enabled = false;
        bestCoin.enabled = false;
        totalCoin.enabled = false;
        playCount.enabled = false;
        perfectCount.enabled = false;
    }
}
