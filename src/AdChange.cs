/*
 * Slides a message sprite left by 0.1 units per frame from OnEnable until its x reaches -17, then
 * hides the panel. Non-Korean systems get the en1 sprite first.
 */
using UnityEngine;
using System.Collections;

public class AdChange : MonoBehaviour
{
    public GameObject panel;
    public GameObject ment;
    public Sprite en1;

    public AdChange()
    {

    }
    void Awake()
    {
        if (Application.systemLanguage != SystemLanguage.Korean)
        {
            ment.GetComponent<SpriteRenderer>().sprite = en1;
        }
    }
    void OnEnable()
    {
        StartCoroutine(Ment());
    }
    IEnumerator Ment()
    {
        while (ment.transform.position.x > -17f)
        {
            ment.transform.Translate(-0.1f, 0, 0);
            yield return new WaitForEndOfFrame();
        }
        panel.SetActive(false);
    }
}
