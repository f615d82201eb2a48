using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReviewWindow : MonoBehaviour
{

    bool yes = false;
    UIManager ui;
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
    /// Three seconds after the window closes, the coin drop shows only if Yes was called; it hides
    /// again two seconds after that. The window is inactive by now, so the wait runs on the UI's
    /// UIManager, which stays active.
    /// </summary>
    private void OnDisable()
    {
        ui = GameObject.Find("UI").GetComponent<UIManager>();
        ui.StartCoroutine(Disable());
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
            ui.StartCoroutine(Close());
        }
    }
}
