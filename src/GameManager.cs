using UnityEngine;

/// <summary>
/// One in each scene. Holds the pause flag and the hit state that bullets and the turret read, and
/// readies the saved values before the other scripts read them.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static bool bPause;
    // 142857 means the player can be hit; Player sets another value while it is invincible.
    public static int invincible = 142857;

    void Awake()
    {
        EncryptedPlayerPrefs.keys = new string[] { "KEY_PLACEHOLDER_0", "KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4" };

        // The report and the revive window leave play frozen; a new scene starts it again.
        bPause = false;
        invincible = 142857;
        Time.timeScale = 1;

        // First launch: the first ten patterns and the first character are owned, and the ten
        // patterns are active.
        if (EncryptedPlayerPrefs.GetInt("isPurchasedPattern0", 0) == 0)
        {
            for (int i = 0; i < 10; i++)
            {
                EncryptedPlayerPrefs.SetInt("isPurchasedPattern" + i, 1);
                EncryptedPlayerPrefs.SetInt("isCheckedPattern" + i, 1);
            }
            EncryptedPlayerPrefs.SetInt("isPurchasedCharacters0", 1);
        }
    }
}
