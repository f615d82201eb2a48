/*
 * Turns a sprite with a 3D collider into a button. A press on it shows the after sprite. A release
 * that ends on the same object restores before, runs the action chosen by this GameObject's name
 * in Menu and plays the click sound. Menu hands most actions to UIManager or ShopManager, using
 * the digits in the parent's name and the current shop page to pick a slot. Escape calls
 * UIManager.Exit from each instance. ChangePC swaps the button art between the character and
 * pattern sets.
 */
using UnityEngine;

public class ChangeSprite : MonoBehaviour
{
    public Sprite before;
    public Sprite after;
    SpriteRenderer sr;
    UIManager uim;
    bool button;
    bool button2;
    Ray ray;
    RaycastHit hit;

    public AudioSource eff;

    public ShopManager sm;
    
    void Awake()
    {
        // The keys are assigned before anything here reads or writes EncryptedPlayerPrefs.
        EncryptedPlayerPrefs.keys = new string[] { "KEY_PLACEHOLDER_0", "KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4" };

        uim = GameObject.Find("UI").GetComponent<UIManager>();
        sr = GetComponent<SpriteRenderer>();
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Physics.Raycast is the 3D physics query, so only a 3D collider on this object can
            // register a press.
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform == transform)
                {
                    if (after != null)
                    {
                        sr.sprite = after;
                    }
                    button2 = true;
                }
            }
        }
        // GetMouseButton is also true on the press frame, so a press on this object sets button in
        // the same Update. Clearing button2 makes this block run once per press.
        if (Input.GetMouseButton(0) && button2)
        {
            button2 = false;
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform == transform)
                {
                    if (after != null)
                    {
                        sr.sprite = after;
                    }
                    button = true;
                }
            }
        }
        // The pressed sprite is cleared on any release. The action also needs button and a release
        // ray that still hits this object, so dragging off the button cancels it.
        if (Input.GetMouseButtonUp(0))
        {
            if (before != null)
            {
                sr.sprite = before;
            }
            if (button)
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform == transform)
                    {
                        Menu();

                        if (eff != null)
                        {
                            // The sound settings are read again on every click, so option changes
                            // apply at once. The defaults are sound on and volume 0.5.
                            eff.enabled = EncryptedPlayerPrefs.GetInt("srEFF", 1) == 1;
                            eff.volume = EncryptedPlayerPrefs.GetFloat("effControl", 0.5f);
                            if (eff.enabled)
                            {
                                eff.Play();
                            }
                        }
                    }
                }
            }
            button = false;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            uim.Exit();
        }
    }

    void Menu()
    {
        switch (transform.name)
        {
            case "Start":
                // PlayCount is incremented before the Play scene loads.
                EncryptedPlayerPrefs.SetInt("PlayCount", EncryptedPlayerPrefs.GetInt("PlayCount", 0) + 1);
                Application.LoadLevel("Play");
                break;
            case "Option":
                uim.OpenOption(true);
                break;
            case "OptionOff":
                uim.OpenOption(false);
                break;
            case "ShopButton":
                uim.OpenShop(true);
                break;
            case "Credit":
                uim.OpenCredit(true);
                break;
            case "CreditOff":
                uim.OpenCredit(false);
                break;

            case "상점페이지버튼 좌":
                sm.PreviousPage();
                break;
            case "상점페이지버튼 우":
                sm.NextPage();
                break;

            case "이미지":
                // Slots are numbered from 1, with six per page. On page 2, a parent name whose
                // digits read 3 gives index 2*6+3-1 = 14. A parent name with no digits makes
                // int.Parse throw.
                int num = int.Parse(System.Text.RegularExpressions.Regex.Replace(transform.parent.name, @"\D", string.Empty));
                StartCoroutine(sm.ShowShield(num, sm.page * 6 + num - 1));
                break;
            case "구매버튼 1":
                num = int.Parse(System.Text.RegularExpressions.Regex.Replace(transform.parent.name, @"\D", string.Empty));
                sm.DelayPurchasePattern(sm.page * 6 + num - 1);
                break;
            case "구매버튼 2":
                num = int.Parse(System.Text.RegularExpressions.Regex.Replace(transform.parent.name, @"\D", string.Empty));
                sm.DelayPurchaseCharacter(sm.page * 6 + num - 1);
                break;
            case "구매확정":
                // Unlike the cases above, the number from the parent name is passed on without the
                // page offset. A capital P in the parent name selects a pattern purchase.
                num = int.Parse(System.Text.RegularExpressions.Regex.Replace(transform.parent.name, @"\D", string.Empty));
                if (transform.parent.name.Contains("P"))
                {
                    sm.PurchasePattern(num);
                }
                else
                {
                    sm.PurchaseCharacter(num);
                }
                uim.BuyClose();
                break;
            case "놉":
                uim.BuyClose();
                break;

             case "ShopReturn":
                uim.OpenShop(false);
                break;
            case "Exit":
                Application.Quit();
                break;
            case "캐릭터 버튼":
                sm.ChangeMode();
                break;

            case "체크":
                num = int.Parse(System.Text.RegularExpressions.Regex.Replace(transform.parent.name, @"\D", string.Empty));
                // pMode decides whether the slot's check is saved as a pattern or as a character.
                if (sm.pMode) {
                    sm.SaveCheckPattern(sm.page * 6 + num - 1);
                }
                else {
                    sm.SaveCheckCharacter(sm.page * 6 + num - 1);
                }          
                break;

            case "레코드":
                uim.OpenRecord(true);
                break;
            case "기록실Off":
                uim.OpenRecord(false);
                break;

            // A click here is accepted and does nothing.
            case "연습 버튼":
                break;

            case "광고 말풍선":
                transform.parent.SendMessage("ShowAD");
                break;
            case "쓸래요":
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.LanleZa.MissMan");
                // The sum is computed in long and capped at int.MaxValue, so a large balance stops
                // at the maximum instead of wrapping negative. Yes is sent to the parent before
                // the parent is deactivated.
                EncryptedPlayerPrefs.SetInt("Coin", (int)System.Math.Min((long)EncryptedPlayerPrefs.GetInt("Coin")+8822500, int.MaxValue));
                transform.parent.SendMessage("Yes");
                transform.parent.gameObject.SetActive(false);
                break;
            case "싫어요":
                transform.parent.gameObject.SetActive(false);
                break;
            case "코인획득":
                gameObject.SetActive(false);
                break;
        }
    }
    
    /// <summary>
    /// True loads the character button pair from Resources, and false loads the pattern pair. The
    /// unpressed sprite is shown at once. A failed load leaves the field null, and the null checks
    /// in Update then skip that swap.
    /// </summary>
    void ChangePC(bool s)
    {
        if (s)
        {
            before = Resources.Load("Sprite/Shop/CharacterButton", typeof(Sprite)) as Sprite;
            after = Resources.Load("Sprite/Shop/pushCharacterButton", typeof(Sprite)) as Sprite;
        }
        else
        {
            before = Resources.Load("Sprite/Shop/PatternButton", typeof(Sprite)) as Sprite;
            after = Resources.Load("Sprite/Shop/pushPatternButton", typeof(Sprite)) as Sprite;
        }
        sr.sprite = before;
    }
}
