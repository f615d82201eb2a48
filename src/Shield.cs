/*
 * Unless None is set, picks the sprite and music clip for the saved selected character as an index
 * into image and audioC, applies the saved music toggle and volume, and starts playback. Each
 * frame it keeps trs on prs.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
    public Transform prs, trs;
    private AudioSource bgm;
    public Sprite[] image;
    public AudioClip[] audioC;
    public bool None;
    public int numb;

    private void Awake()
    {
        EncryptedPlayerPrefs.keys = new string[5];
        EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_0";
        EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_1";
        EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_2";
        EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_3";
        EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_4";

        if (!None)
        {
            int temp = EncryptedPlayerPrefs.GetInt("isSelectedCharacter", 0);
            GetComponent<SpriteRenderer>().sprite = image[temp];

            bgm = GetComponent<AudioSource>();
            bgm.enabled = EncryptedPlayerPrefs.GetInt("srBGM", 1) == 1;
            // The saved knob value is used directly as the volume, with a default of 0.5.
            bgm.volume = EncryptedPlayerPrefs.GetFloat("bgmControl", 0.5f);
            bgm.clip = audioC[temp];
            bgm.Play();
        }
    }

    void Update()
    {
        if (!None)
        {
            trs.position = prs.position;
        }
    }
}
