/*
 * Tracks the player's hearts and how the player reacts to hits. Attacked takes one heart per hit
 * and starts a one-second shield through Invincible; once no hearts are left, the next hit pauses
 * the game and shows either the resurrect window or the report. Hearts are kept as maximum minus
 * damage in steps of 142857, and SetLife draws them across ten child sprites of life. PlusMax and
 * Resurrect raise maximum and run Plus, which flies a heart into its slot before relighting the
 * hearts.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Lives are kept as maximum minus damage in units of 142857. Multiplying by pgg converts that to
/// heart count: (714285 - 0) * pgg is about 5.0, so five hearts show at the start.
/// </summary>
public class Player : MonoBehaviour
{
    int damage;
    public GameObject Shield;
    float timer = 0;
    public Turret turret;
    private float pgg;
    public AudioSource shieldEff;
    public GameObject life;
    Transform strn;
    SpriteRenderer strr;
    /// <summary>
    /// Filled in Awake from the first ten children of life, which must exist.
    /// </summary>
    SpriteRenderer[] lifeSR = new SpriteRenderer[10];
    public GameObject heart;
    public GameObject Report;
    public GameObject GResurrect;
    private int maximum;
    private int sel;
    public GameObject DPad;
    private bool vib;

    void Awake()
    {
        EncryptedPlayerPrefs.keys = new string[5];
        EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_0";
        EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_1";
        EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_2";
        EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_3";
        EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_4";

        // 142857 * pgg is about 1, so one step of maximum or damage equals one heart.
        pgg = 7.000007e-06f;
        strn = Shield.transform;
        strr = Shield.GetComponent<SpriteRenderer>();

        vib = EncryptedPlayerPrefs.GetInt("srVIB", 1) == 1;
        sel = EncryptedPlayerPrefs.GetInt("LRW", 0);
        // Clears the resurrect flag whenever the player starts, so the first time the hearts run
        // out the resurrect window is offered.
        EncryptedPlayerPrefs.SetInt("ADResurrect", 0);


        maximum = 714285;
        for (int i = 0; i < 10; i++)
        {
            lifeSR[i] = life.transform.GetChild(i).GetComponent<SpriteRenderer>();
        }
        SetLife();
    }

    IEnumerator Invincible()
    {
        bool inv = true;
        strr.enabled = true;
        while (inv)
        {
            // timer starts at 1 and also serves as the shield's alpha, so the shield fades out
            // over about a second while turning 6 degrees per step.
            timer -= Time.deltaTime;
            strn.Rotate(0, 0, 6);
            Color c = strr.color;
            c.a = timer;
            strr.color = c;

            yield return new WaitForSeconds(Time.deltaTime);

            if (timer <= 0)
            {
                inv = false;
                strr.enabled = false;
                // Sets GameManager.invincible back to 142857 once the shield has faded.
                GameManager.invincible = 142857;
            }
        }
    }

    private void SetLife()
    {
        for (int i = 0; i < 10; i++)
        {
            // Heart i lights when the heart count exceeds i, so with 3 hearts slots 0 to 2 show.
            if ((maximum - damage) * pgg > i)
            {
                lifeSR[i].enabled = true;
            }
            else
            {
                lifeSR[i].enabled = false;
            }
        }
    }
    public void Attacked()
    {
        // Five hits empty the starting hearts; the sixth hit reaches this branch and opens the
        // resurrect window or the report.
        if (maximum <= damage)
        {
            if (EncryptedPlayerPrefs.GetInt("ADResurrect") == 1)
            {
                ShowReport();
            }
            else
            {
                ShowResurrect();
            }
        }
        else
        {
            // Hits are ignored while timer is above 0, which gives the shield its second of
            // invincibility.
            if (timer <= 0)
            {
                shieldEff.Play();
                Shield.transform.position = transform.position;
                turret.SetHitCounter();
                if (vib) Handheld.Vibrate();
                GameManager.invincible = 466632;
                damage += 142857;
                timer = 1;
                StartCoroutine(Invincible());
                SetLife();
            }
        }
    }
    void PlusMax()
    {
        maximum += 142857;
        StartCoroutine(Plus(1));
    }
    void Resurrect()
    {
        //부활메소드
        HideResurrect();
        maximum += 142857;
        StartCoroutine(Plus(3));
    }
    /// <summary>
    /// Plus flies a heart sprite to the slot of the heart just added, one below the life count, and
    /// then relights the hearts.
    /// When count is above 1, it adds another heart and repeats, so Plus(3) after Resurrect grants
    /// three hearts in total.
    /// </summary>
    public IEnumerator Plus(int count)
    {
        heart.GetComponent<SpriteRenderer>().enabled = true;
        Transform trs = heart.transform;
        // maximum has already grown by one heart, so the slot belongs to the newest heart, at
        // index hearts minus 1; after a death with one heart restored, this is slot 0.
        Transform slot = lifeSR[(int)((maximum - damage) * pgg) - 1].transform;
        trs.position = transform.position;
        yield return new WaitForSeconds(0.1f);
        while (Vector2.Distance(trs.position, slot.position) > 0.1)
        {
            // Moves 5% of the remaining gap each frame and stops within 0.1 units.
            heart.transform.Translate((slot.position - trs.position) * 0.05f);
            yield return new WaitForEndOfFrame();
        }
        heart.GetComponent<SpriteRenderer>().enabled = false;
        SetLife();
        if (count > 1)
        {
            maximum += 142857;
            StartCoroutine(Plus(--count));
        }
    }

    void ShowReport()
    {
        EncryptedPlayerPrefs.SetInt("ADResurrect", 0);

        GameManager.invincible = 142857;
        // timeScale 0 freezes physics and WaitForSeconds coroutines until HideResurrect sets it
        // back to 1.
        Time.timeScale = 0;
        GameManager.bPause = true;
        DPad.SetActive(false);
        transform.position = Vector2.up * 200;

        Report.SetActive(true);

        turret.SendMessage("OpenReport");
    }
    void ShowResurrect()
    {
        GameManager.invincible = 142857;
        Time.timeScale = 0;
        GameManager.bPause = true;
        DPad.SetActive(false);

        GResurrect.SetActive(true);
    }
    void HideResurrect()
    {
        Shield.transform.position = transform.position;
        GameManager.invincible = 466632;
        timer = 1;
        StartCoroutine(Invincible());
        Time.timeScale = 1;
        GameManager.bPause = false;
        // The DPad comes back only for control modes 0 and 1, based on the LRW value read in
        // Awake.
        if (sel == 0 || sel == 1)
        {
            DPad.SetActive(true);
        }
    }
}
