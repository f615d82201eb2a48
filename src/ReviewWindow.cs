using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReviewWindow : MonoBehaviour
{

    bool yes = false;
    public Sprite en;
    public GameObject coinDrop;

    private void Awake()
    {
        if(Application.systemLanguage != SystemLanguage.Korean)
        {
            coinDrop.GetComponent<SpriteRenderer>().sprite = en;
        }
    }
    /// <summary>
    /// Two seconds after the window closes, the coin drop shows only if Yes was called; it hides
    /// again two seconds after that. MonoBehaviour.StartCoroutine fails on an inactive GameObject,
    /// so this call needs the object itself to stay active.
    /// </summary>
    private void OnDisable()
    {
        StartCoroutine(Disable());
    }



    IEnumerator Close()
    {
        yield return new WaitForSeconds(2f);
        coinDrop.SetActive(false);
    }

    void Yes()
    {
        yes = true;
    }

    IEnumerator Disable()
    {
        yield return new WaitForSeconds(3f);
        if (yes)
        {
            coinDrop.SetActive(true);
            StartCoroutine(Close());
        }
    }
}
