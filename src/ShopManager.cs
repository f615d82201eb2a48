/*
 * Runs a paged shop for two item lists, patterns and characters, that share six on-screen slots.
 * Awake loads purchase, check and selection flags from EncryptedPlayerPrefs and works out the page
 * counts. OnEnable reads the coin balance and shows the first pattern page. Paging and ChangeMode
 * redraw through ShowListPattern or ShowListCharacters, which both key on page * 6 + slot.
 * Purchases go through a Delay method that opens a confirmation object and then through a Purchase
 * method that deducts coins, persists the flags and redraws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour {
    public int page;
    /// <summary>
    /// Index of the last pattern page, zero-based.
    /// </summary>
    private int maxPPage;
    private int maxCPage;
    public GameObject wanring, wanringEng;
    public GameObject buy, buyEng;
    public SpriteRenderer shield;
    public string[] patternName, patternNameEng;
    public Sprite[] patternImage;
    public string[] characterName, characterNameEng;
    public Sprite[] characterImage;
    /// <summary>
    /// Entries 0 to 5 hold the slot names, entry 6 the page label and entry 7 the coin figure.
    /// </summary>
    public Text[] itemNameText;
    public SpriteRenderer[] itemImage;
    private bool[] isPurchasedPattern;
    private bool[] isPurchasedCharacters;
    private bool[] isCheckedPattern;
    private int selectedCharacter;
    private int coin;
    private bool korean;
    public GameObject[] slot;
    /// <summary>
    /// True while patterns are listed and false for characters; it chooses the list that paging and
    /// ShowShield act on.
    /// </summary>
    public bool pMode = true;

    void Awake() {
        // The key list must be set before any EncryptedPlayerPrefs read below.
        EncryptedPlayerPrefs.keys = new string[] { "KEY_PLACEHOLDER_0", "KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4" };
        isPurchasedPattern = new bool[patternName.Length];
        isPurchasedCharacters = new bool[characterName.Length];
        isCheckedPattern = new bool[patternName.Length];
        for (int i = 0; i < patternName.Length; i++) {
            isPurchasedPattern[i] = EncryptedPlayerPrefs.GetInt("isPurchasedPattern" + i, 0) == 1;
            isCheckedPattern[i] = EncryptedPlayerPrefs.GetInt("isCheckedPattern" + i, 0) == 1;
        }
        for (int i = 0; i < characterName.Length; i++) {
            isPurchasedCharacters[i] = EncryptedPlayerPrefs.GetInt("isPurchasedCharacters" + i, 0) == 1;
        }
        selectedCharacter = EncryptedPlayerPrefs.GetInt("isSelectedCharacter", 0);
        // For example, 13 patterns give 13 / 6 = 2 with remainder 1, so pages 0 to 2; 12 patterns
        // give 2, then the exact division drops it to 1, so pages 0 to 1.
        maxPPage = patternName.Length / 6;
        if (patternName.Length % 6 == 0) maxPPage--;
        maxCPage = characterName.Length / 6;
        if (characterName.Length % 6 == 0) maxCPage--;
        // Any other system language uses the English names and dialogs.
        if (Application.systemLanguage == SystemLanguage.Korean) korean = true;
    }

    void OnEnable() {
        for (int i = 0; i < 6; i++) {
            // Resets the enlarged scale that ChangeMode applies in character mode.
            itemImage[i].transform.localScale = Vector3.one;
        }
        coin = EncryptedPlayerPrefs.GetInt("Coin", 0);
        // The label shows the stored value divided by 17645, while the purchase checks compare
        // against the raw stored amount.
        itemNameText[7].text = coin / 17645 + string.Empty;
        for (int i = 0; i < itemNameText.Length; i++) {
            itemNameText[i].enabled = true;
        }
        pMode = true;
        page = 0;
        // Tells the mode button the current mode; nothing fails if no receiver handles ChangePC.
        GameObject.Find("캐릭터 버튼").SendMessage("ChangePC", pMode, SendMessageOptions.DontRequireReceiver);
        ShowListPattern();
    }

    void OnDisable() {
        pMode = false;
        for (int i = 0; i < itemNameText.Length; i++) {
            itemNameText[i].enabled = false;
        }
    }

    public void NextPage() {
        if (pMode) {
            // Page stops at the last page, but the list is still redrawn.
            if (page < maxPPage) page++;
            ShowListPattern();
        } else {
            if (page < maxCPage) page++;
            ShowListCharacters();
        }
    }

    public void PreviousPage() {
        if (page > 0) {
            page--;
            if (pMode) ShowListPattern();
            else ShowListCharacters();
        }
    }

    void ShowListPattern() {
        // Shows the one-based page out of the total, e.g. "1 / 3" for 13 patterns.
        itemNameText[6].text = (page + 1) + " / " + (maxPPage + 1);
        for (int i = 0; i < 6; i++) { //현재쪽 아이템 표시
            var pos = slot[i].transform; //캐시
            // Slots past the end of the list are hidden, so the last page can show fewer than six
            // items.
            if (page * 6 + i < patternName.Length) {
                itemNameText[i].enabled = true;
                slot[i].SetActive(true);
                // The check mark is shown for checked patterns, and its collider can only be
                // clicked once the pattern is bought.
                pos.Find("체크").GetComponent<SpriteRenderer>().enabled = isCheckedPattern[page * 6 + i];
                pos.Find("체크").GetComponent<BoxCollider>().enabled = isPurchasedPattern[page * 6 + i];
                if (korean)
                {
                    itemNameText[i].text = patternName[page * 6 + i];
                }
                else
                {
                    itemNameText[i].text = patternNameEng[page * 6 + i];
                } 
                itemImage[i].sprite = patternImage[page * 6 + i];
                // An unbought pattern shows the pattern buy button; the character buy button is
                // always hidden in this mode.
                pos.Find("구매버튼 1").GetComponent<SpriteRenderer>().enabled = !isPurchasedPattern[page * 6 + i];
                pos.Find("구매버튼 1").GetComponent<BoxCollider>().enabled = !isPurchasedPattern[page * 6 + i];
                pos.Find("구매버튼 2").GetComponent<SpriteRenderer>().enabled = false;
                pos.Find("구매버튼 2").GetComponent<BoxCollider>().enabled = false;
                pos.Find("연습 버튼").GetComponent<SpriteRenderer>().enabled = false;
                pos.Find("패턴 활성화 버튼").GetComponent<SpriteRenderer>().enabled = isPurchasedPattern[page * 6 + i];
            }
            else {
                slot[i].SetActive(false);
                itemNameText[i].enabled = false;
            }
        }
    }

    void ShowListCharacters() {
        itemNameText[6].text = (page + 1) + " / " + (maxCPage + 1);
        for (int i = 0; i < 6; i++) { //현재쪽 아이템 표시
            var pos = slot[i].transform; //캐시
            if (page * 6 + i < characterName.Length) {
                itemNameText[i].enabled = true;
                slot[i].SetActive(true);
                // Only the single selected character shows a check mark.
                pos.Find("체크").GetComponent<SpriteRenderer>().enabled = (page * 6 + i) == selectedCharacter;
                pos.Find("체크").GetComponent<BoxCollider>().enabled = isPurchasedCharacters[page * 6 + i];
                if (korean)
                {
                    itemNameText[i].text = characterName[page * 6 + i];
                }
                else
                {
                    itemNameText[i].text = characterNameEng[page * 6 + i];
                } 
                itemImage[i].sprite = characterImage[page * 6 + i];
                // Mirrors the pattern view: the character buy button shows while unbought and the
                // pattern buy button is hidden.
                pos.Find("구매버튼 2").GetComponent<SpriteRenderer>().enabled = !isPurchasedCharacters[page * 6 + i];
                pos.Find("구매버튼 2").GetComponent<BoxCollider>().enabled = !isPurchasedCharacters[page * 6 + i];
                pos.Find("구매버튼 1").GetComponent<SpriteRenderer>().enabled = false;
                pos.Find("구매버튼 1").GetComponent<BoxCollider>().enabled = false;
                pos.Find("연습 버튼").GetComponent<SpriteRenderer>().enabled = false;
                pos.Find("패턴 활성화 버튼").GetComponent<SpriteRenderer>().enabled = isPurchasedCharacters[page * 6 + i];
            }
            else {
                slot[i].SetActive(false);
                itemNameText[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Toggles one pattern's check state, gated on how many patterns are currently checked.
    /// </summary>
    public void SaveCheckPattern(int index) {
        // Counts the checked patterns across every page, not just the visible one.
        int a = 0;
        for (int i = 0; i < patternName.Length; i++) {
            if (isCheckedPattern[i]) a++;
        }
        // If this condition fails, nothing is saved and the warning shows instead.
        if ((isCheckedPattern[index] && a > 10) || (!isCheckedPattern[index] && a > 9)) {
            isCheckedPattern[index] = !isCheckedPattern[index];
            // index % 6 maps the pattern index to its slot, so it assumes the pattern is on the
            // current page.
            slot[index % 6].transform.Find("체크").GetComponent<SpriteRenderer>().enabled = isCheckedPattern[index];
            EncryptedPlayerPrefs.SetInt("isCheckedPattern" + index, isCheckedPattern[index] ? 1 : 0);
        } else {
            // Stopping a running warning before restarting it resets the one-second timer on
            // repeated taps.
            if (wanring.activeSelf || wanringEng.activeSelf)StopCoroutine("ShowWarning"); 
            StartCoroutine("ShowWarning");
        }
    }

    IEnumerator ShowWarning() {
        if (korean)
        {
            wanring.SetActive(true);
            yield return new WaitForSeconds(1);
            wanring.SetActive(false);
        }
        else
        {
           wanringEng.SetActive(true);
            yield return new WaitForSeconds(1);
            wanringEng.SetActive(false); 
        }
        
    }


    /// <summary>
    /// Clears every visible check mark and then marks the chosen slot, so at most one character
    /// appears selected.
    /// </summary>
    public void SaveCheckCharacter(int index) {
        for (int i = 0; i < 6; i++)
            slot[i].transform.Find("체크").GetComponent<SpriteRenderer>().enabled = false;
        slot[index % 6].transform.Find("체크").GetComponent<SpriteRenderer>().enabled = true;
        // Saves the Korean name list's entry whatever the display language.
        EncryptedPlayerPrefs.SetString("MoveAm", characterName[index]);
        EncryptedPlayerPrefs.SetInt("isSelectedCharacter", index);
        selectedCharacter = index;
    }

    public void ChangeMode() {
        page = 0;
        // Every mode switch returns to the first page.
        pMode = !pMode;
        GameObject.Find("캐릭터 버튼").SendMessage("ChangePC", pMode, SendMessageOptions.DontRequireReceiver);
        if (pMode) {
            for (int i = 0; i < 6; i++) {
                itemImage[i].transform.localScale = Vector3.one;
            }
            ShowListPattern();
        } else {
            for (int i = 0; i < 6; i++) {
                itemImage[i].transform.localScale = Vector3.one * 1.5f; //캐릭터 모양이 아직 안잡혀서 가변스케일
                // Widens each image collider for character mode; switching back to patterns resets
                // the scale but not this size.
                itemImage[i].GetComponent<BoxCollider>().size = new Vector3(4.5f, 2.3f, 0.2f);
            }
            ShowListCharacters();
        }
    }

    /// <summary>
    /// Opens the confirmation only when the balance covers a pattern. The index and kind are
    /// written into the dialog's object name, e.g. index 4 becomes "4P".
    /// </summary>
    public void DelayPurchasePattern(int index) {
        if (coin < 26467500) return;
        if (korean)
        {
            buy.SetActive(true);
            buy.name = index + "P";
        }
        else
        {
            buyEng.SetActive(true);
            buyEng.name = index + "P";
        }
        
    }

    /// <summary>
    /// Same as DelayPurchasePattern, but with the character price and a "C" suffix, e.g. "2C".
    /// </summary>
    public void DelayPurchaseCharacter(int index) {
        if (coin < 17645000) return;
        if (korean)
        {
            buy.SetActive(true);
            buy.name = index + "C";
        }
        else
        {
            buyEng.SetActive(true);
            buyEng.name = index + "C";
        }
        
    }

    public void PurchasePattern(int index) {
        // The balance is checked again here, so a confirmed purchase can never make coin negative.
        if (coin >= 26467500) {
            coin -= 26467500;
            EncryptedPlayerPrefs.SetInt("Coin", coin);
            
            itemNameText[7].text = coin / 17645 + string.Empty;
            EncryptedPlayerPrefs.SetInt("isPurchasedPattern" + index, 1);
            // A newly bought pattern is saved as checked as well as purchased.
            EncryptedPlayerPrefs.SetInt("isCheckedPattern" + index, 1);
            isPurchasedPattern[index] = true;
            isCheckedPattern[index] = true;
            ShowListPattern();
        }
    }

    public void PurchaseCharacter(int index) {
        if (coin >= 17645000) {
            coin -= 17645000;
            EncryptedPlayerPrefs.SetInt("Coin", coin);
            itemNameText[7].text = coin / 17645 + string.Empty;
            EncryptedPlayerPrefs.SetInt("isPurchasedCharacters" + index, 1);
            EncryptedPlayerPrefs.SetInt("isSelectedCharacter", selectedCharacter);
            isPurchasedCharacters[index] = true;
            ShowListCharacters();
        }
    }

    /// <summary>
    /// index1 is a one-based slot number, so index1 - 1 selects the slot. The shield only shows in
    /// character mode and hides itself after one second.
    /// </summary>
    public IEnumerator ShowShield(int index1, int index2) {
        if (!pMode) {
            shield.enabled = true;
            shield.transform.position = slot[index1 - 1].transform.Find("이미지").position;
            shield.sprite = shield.GetComponent<Shield>().image[index2];
            // numb records the latest request; CheckShield compares against it later.
            shield.GetComponent<Shield>().numb = index2;
            yield return new WaitForSeconds(1f);
            CheckShield(index2);
        }
    }

    void CheckShield(int index) {
        // Hides the shield only if no later ShowShield call has replaced numb, so a newer shield
        // stays visible for its own full second.
        if (shield.GetComponent<Shield>().numb == index) shield.enabled = false;
    }

}
