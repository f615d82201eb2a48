/*
 * Runs the options screen. Each press is raycast into the scene, and the name of the hit object is
 * passed to Menu, which toggles music, effects and vibration, nudges the two volume knobs, steps
 * the sensitivity or picks a control mode. While a knob is dragged, SliderControll moves it under
 * the pointer. Holding a sensitivity arrow repeats its step. On release, the knob positions are
 * converted to volume values and saved. Settings rebuilds the visible controls from
 * EncryptedPlayerPrefs, at start and after each mode change.
 */
using UnityEngine.UI;
using UnityEngine;

public class OptionManager : MonoBehaviour
{
    private Ray ray;
    private RaycastHit hit;
    public SpriteRenderer srBgm;
    public SpriteRenderer srEff;
    public SpriteRenderer srVib;
    public GameObject bgmControl;
    public GameObject effControl;
    /// <summary>
    /// Last value worked out by SensitiveControll; that method reloads it from the prefs on each
    /// step, so this starting 2 is overwritten before it is shown.
    /// </summary>
    private float fSensitive = 2;
    public CanvasScaler canvasScaler;
    public SpriteRenderer[] LRW;
    public Text txtSensitivity;
    /// <summary>
    /// bgm, eff and vib mirror the three saved toggles; cbgm and ceff mark which knob is being
    /// dragged, csen marks a press on the sensitivity bar, and saveEnc marks a press on any arrow,
    /// so the release knows to save.
    /// </summary>
    private bool bgm, eff, vib;
    private bool cbgm, ceff, csen;
    private bool saveEnc;
    private int selectedMode;
    /// <summary>
    /// sengapCount counts frames of a held sensitivity arrow and stays 0 for any other press;
    /// sengapCount2 paces the repeats once the hold passes 30 frames.
    /// </summary>
    private int sengapCount, sengapCount2;
    public AudioSource bgmSource;
    public AudioSource effs;
    public GameObject TiltPivot;

    private void Awake()
    {
        // Scales the UI against a 683-pixel-wide reference, so a 1366-pixel-wide screen gives a
        // scale factor of 2.
        canvasScaler.scaleFactor = Screen.width / 683f;

        // The key array is static and shared, so it is filled here before any read; every other
        // class in this document that uses the prefs fills it the same way in its Awake.
        EncryptedPlayerPrefs.keys = new string[5];
        EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_0";
        EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_1";
        EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_2";
        EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_3";
        EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_4";

        bgm = EncryptedPlayerPrefs.GetInt("srBGM", 1) == 1;
        eff = EncryptedPlayerPrefs.GetInt("srEFF", 1) == 1;
        vib = EncryptedPlayerPrefs.GetInt("srVIB", 1) == 1;
        selectedMode = EncryptedPlayerPrefs.GetInt("LRW", 0);

        Settings();
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A new press resets both hold counters before Menu runs, so a repeat never carries
            // over from an earlier hold.
            sengapCount = 0;
            sengapCount2 = 0;
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                Menu(hit.transform.name);
            }
        }
        if (Input.GetMouseButton(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            SliderControll();
            // Menu raises sengapCount to 1 only for a sensitivity arrow, so this count grows only
            // while such an arrow is held.
            if (sengapCount > 0) sengapCount++;

            // After about 30 held frames the arrow repeats, stepping once every fifth frame while
            // the pointer is still over it; sliding off the arrow stops the steps without
            // resetting the count.
            if (sengapCount > 30 && Physics.Raycast(ray, out hit))
            {
                if (sengapCount2 % 5 == 0)
                {
                    if (hit.transform.name == "Option_S_U")
                    {
                        SensitiveControll(true);
                    }
                    if (hit.transform.name == "Option_S_D")
                    {
                        SensitiveControll(false);
                    }
                }
                sengapCount2++;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            // Saving happens only if this press touched a bar or an arrow; ceff is cleared further
            // down because it also decides whether the effect sound is previewed.
            if (cbgm || ceff || csen || saveEnc)
            {
                cbgm = false;
                saveEnc = false;
                csen = false;

                // Knob x maps to a stored volume as (x + 3.15) * 0.25, so the left end -3.15 saves
                // 0, x = -1.15 saves 0.5 and the right limit 1.15 saves 1.075; Settings applies
                // the inverse.
                float temp_bgm = bgmControl.transform.position.x + 3.15f;
                temp_bgm *= 0.25f;
                EncryptedPlayerPrefs.SetFloat("bgmControl", temp_bgm);

                temp_bgm = effControl.transform.position.x + 3.15f;
                temp_bgm *= 0.25f;
                EncryptedPlayerPrefs.SetFloat("effControl", temp_bgm);

                if (ceff)
                {
                    effs.volume = 0.25f * (effControl.transform.position.x + 3.15f);
                    ceff = false;
                    effs.Play();
                }
            }
            // Runs on every release, whether or not anything changed, telling the object with this
            // name to refresh its volume; DontRequireReceiver keeps a missing SetVolume from
            // raising an error.
            GameObject.Find("터렛").SendMessage("SetVolume", SendMessageOptions.DontRequireReceiver);
        }
    }
    private void Settings()
    {
        // Inverse of the save mapping, x = stored * 4 - 3.15, so the default 0.5 puts the knob at
        // -1.15; only x changes, and y and z keep their scene values.
        Vector3 vct3 = bgmControl.transform.position;
        vct3.x = EncryptedPlayerPrefs.GetFloat("bgmControl", 0.5f);
        vct3.x *= 4;
        vct3.x -= 3.15f;
        bgmControl.transform.position = vct3;

        vct3 = effControl.transform.position;
        vct3.x = EncryptedPlayerPrefs.GetFloat("effControl", 0.5f);
        vct3.x *= 4;
        vct3.x -= 3.15f;
        effControl.transform.position = vct3;

        srBgm.enabled = EncryptedPlayerPrefs.GetInt("srBGM", 1) == 1;
        srEff.enabled = EncryptedPlayerPrefs.GetInt("srEFF", 1) == 1;
        srVib.enabled = EncryptedPlayerPrefs.GetInt("srVIB", 1) == 1;

        // Sensitivity is stored per mode under LRWSensitive followed by the mode index, with a
        // default of 2.
        txtSensitivity.text = EncryptedPlayerPrefs.GetFloat("LRWSensitive" + selectedMode, 2) + "";

        // Dims every mode sprite to 40% opacity and then restores the selected one, so
        // selectedMode must be a valid index into LRW.
        Color color = Color.white;
        color.a = .4f;
        for(int i = 0; i < LRW.Length; i++)
        {
            LRW[i].color = color;
        }
        LRW[selectedMode].color = Color.white;

        // The tilt pivot shows only in mode 5; Menu saves LRW before calling Settings, so this
        // saved value matches selectedMode.
        if (EncryptedPlayerPrefs.GetInt("LRW") == 5)
        {
            TiltPivot.SetActive(true);
        }
        else
        {
            TiltPivot.SetActive(false);
        }
    }
    private void Menu(string trName)
    {
        switch (trName)
        {
            // The three plain names toggle a setting and save it at once as 1 or 0; the effect and
            // vibration toggles also play a sample when switched on.
            case "Option_M":
                bgm = !bgm;
                srBgm.enabled = bgm;
                EncryptedPlayerPrefs.SetInt("srBGM", (bgm ? 1 : 0));
                break;
            case "Option_E":
                eff = !eff;
                srEff.enabled = eff;
                EncryptedPlayerPrefs.SetInt("srEFF", (eff ? 1 : 0));
                if (eff) effs.Play();
                break;
            case "Option_V":
                vib = !vib;
                srVib.enabled = vib;
                EncryptedPlayerPrefs.SetInt("srVIB", (vib ? 1 : 0));
                if (vib) Handheld.Vibrate();
                break;
            // A press on a bar only starts a drag; SliderControll moves the knob while the pointer
            // is held, and the release in Update saves it.
            case "Option_M_":
                cbgm = true;
                break;
            case "Option_E_":
                ceff = true;
                break;
            case "Option_S_":
                csen = true;
                break;
            // Each arrow press moves a knob 0.1 units along its own x axis, with the limit checked
            // before the step.
            case "Option_M_U":
                saveEnc = true;
                if (bgmControl.transform.position.x < 1.15f)
                {
                    bgmControl.transform.Translate(0.1f, 0, 0);
                }
                break;
            case "Option_M_D":
                saveEnc = true;
                if (bgmControl.transform.position.x > -3.15f)
                {
                    bgmControl.transform.Translate(-0.1f, 0, 0);
                }
                break;
            case "Option_E_U":
                saveEnc = true;
                if (effControl.transform.position.x < 1.15f)
                {
                    effControl.transform.Translate(0.1f, 0, 0);
                }
                // Effect arrows apply the new volume at once and play a sample; the music arrows
                // change no volume here.
                effs.volume = 0.25f * (effControl.transform.position.x + 3.15f);
                effs.Play();
                break;
            case "Option_E_D":
                saveEnc = true;
                if (effControl.transform.position.x > -3.15f)
                {
                    effControl.transform.Translate(-0.1f, 0, 0);
                }
                effs.volume = 0.25f * (effControl.transform.position.x + 3.15f);
                effs.Play();
                break;
            case "Option_S_U":
                // Lifts the hold counter from 0 to 1 so that Update starts counting toward
                // auto-repeat.
                sengapCount++;
                saveEnc = true;
                SensitiveControll(true);
                effs.Play();
                break;
            case "Option_S_D":
                sengapCount++;
                saveEnc = true;
                SensitiveControll(false);
                effs.Play();
                break;
            // Each mode button saves its index, 0 to 5, under LRW; Settings then redraws the
            // highlight, the sensitivity text and the tilt pivot for that mode.
            case "Left":
                EncryptedPlayerPrefs.SetInt("LRW", 0);
                selectedMode = 0;
                effs.Play();
                Settings();
                break;
            case "Right":
                EncryptedPlayerPrefs.SetInt("LRW", 1);
                selectedMode = 1;
                effs.Play();
                Settings();
                break;
            case "UnFixed":
                EncryptedPlayerPrefs.SetInt("LRW", 2);
                selectedMode = 2;
                effs.Play();
                Settings();
                break;
            case "Follow":
                EncryptedPlayerPrefs.SetInt("LRW", 3);
                selectedMode = 3;
                effs.Play();
                Settings();
                break;
            case "Relat":
                EncryptedPlayerPrefs.SetInt("LRW", 4);
                selectedMode = 4;
                effs.Play();
                Settings();
                break;
            case "Tilt":
                EncryptedPlayerPrefs.SetInt("LRW", 5);
                selectedMode = 5;
                effs.Play();
                Settings();
                break;
        }
    }
    /// <summary>
    /// While a knob is dragged, its x follows the pointer's world x clamped to -3.15..1.15, so a
    /// pointer at 2.0 parks the knob at 1.15. Music volume follows the knob live, while the effect
    /// volume is set only on release. ray must be refreshed before this call, as Update does.
    /// </summary>
    private void SliderControll()
    {
        if (cbgm)
        {
            Vector3 vct3 = bgmControl.transform.position;
            if (ray.origin.x < 1.15f)
            {
                vct3.x = ray.origin.x;
                if (ray.origin.x > -3.15f)
                {
                    vct3.x = ray.origin.x;
                }
                else
                {
                    vct3.x = -3.15f;
                }
            }
            else
            {
                vct3.x = 1.15f;
            }
            bgmControl.transform.position = vct3;
            bgmSource.volume = 0.25f * (bgmControl.transform.position.x + 3.15f);
        }
        if (ceff)
        {
            Vector3 vct3 = effControl.transform.position;
            if (ray.origin.x < 1.15f)
            {
                vct3.x = ray.origin.x;
                if (ray.origin.x > -3.15f)
                {
                    vct3.x = ray.origin.x;
                }
                else
                {
                    vct3.x = -3.15f;
                }
            }
            else
            {
                vct3.x = 1.15f;
            }
            effControl.transform.position = vct3;
        }
    }
    private void SensitiveControll(bool up)
    {
        // Starts from the saved value for the current mode rather than from fSensitive, so a mode
        // change picks up that mode's setting. Steps are 0.1 and stop near 5 at the top and near
        // 0.2 at the bottom: 2 becomes 2.1 going up or 1.9 going down.
        fSensitive = EncryptedPlayerPrefs.GetFloat("LRWSensitive" + selectedMode, 2);
        if (up)
        {
            if (fSensitive < 5) fSensitive += 0.1f;
        }
        else
        {
            if (fSensitive > 0.2f) fSensitive -= 0.1f;
        }

        // Modes 0 and 1 share one value, written under keys 0, 1 and 2, so a step in mode 0 or 1
        // also sets mode 2; modes 2 to 5 write only their own key.
        if (selectedMode < 2)
        {
            EncryptedPlayerPrefs.SetFloat("LRWSensitive" + 0, fSensitive);
            EncryptedPlayerPrefs.SetFloat("LRWSensitive" + 1, fSensitive);
            EncryptedPlayerPrefs.SetFloat("LRWSensitive" + 2, fSensitive);
        }
        else
        {
            EncryptedPlayerPrefs.SetFloat("LRWSensitive" + selectedMode, fSensitive);
        }

        txtSensitivity.text = fSensitive + "";
    }
}
