// The Main scene's jobs driven through the start as a user would, then the rules they rest on.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the Main scene through scripted input and checks what it shows and saves. Each test loads
/// a scene, feeds Run steps such as taps, key presses, touches, drags, releases and waits, and then
/// reads back encrypted prefs, active flags, sprite renderers and texts. GameTest adds short
/// readers over the StartTest helpers, and every test class here derives from it. Coin amounts are
/// stored as the shown count times 17645, so the tests write and compare that product, and the shop
/// and record screens divide it back.
/// </summary>
public abstract class GameTest : StartTest
{
    /// <summary>
    /// Int and Float pass no default, unlike PlayTest.Saved, which asks for -1.
    /// </summary>
    protected static int Int(string key) => EncryptedPlayerPrefs.GetInt(key);
    protected static float Float(string key) => EncryptedPlayerPrefs.GetFloat(key);
    /// <summary>
    /// Coins(1000) stores 17,645,000; the int product overflows above 121,705 shown coins.
    /// </summary>
    protected static void Coins(int shown) => Save("Coin", shown * 17645);
    /// <summary>
    /// activeSelf ignores parents, so a child of a hidden panel still reads as on.
    /// </summary>
    protected static bool On(string path) => Find(path).activeSelf;
    /// <summary>
    /// Only the renderer's enabled flag counts, not whether its object is active.
    /// </summary>
    protected static bool Drawn(string path) => Get<SpriteRenderer>(path).enabled;
}

public class MenuTests : GameTest
{
    [Fact]
    public void StartAddsAPlayAndLoadsPlayWhereEscapeGoesBack()
    {
        Load("Main");
        // One Start tap both switches to Play and raises PlayCount to 1.
        Run("tap Start");
        Assert.Equal("Play", Application.loadedLevelName);
        Assert.Equal(1, Int("PlayCount"));
        Run("key escape");
        Assert.Equal("Main", Application.loadedLevelName);
    }

    [Fact]
    public void MenuButtonsOpenAndClosePanels()
    {
        Load("Main");
        // Each tuple is open button, close button and panel; they run in order, so each panel is
        // shut before the next opens.
        foreach (var (open, close, panel) in new[] { ("Option", "OptionOff", "OptionPanel"), ("ShopButton", "ShopReturn", "ShopPanel"),
            ("Credit", "CreditOff", "CreditPanel"), ("레코드", "기록실Off", "RecordPanel") })
        {
            Run("tap " + open);
            // The button name is the assert message, so a failure names the button that did not
            // open its panel.
            Assert.True(On(panel), open);
            Run("tap " + close);
            Assert.False(On(panel), close);
        }
    }

    [Fact]
    public void EscapeShowsExitWindowWhereNoClosesAndExitQuits()
    {
        Load("Main");
        Run("key escape");
        Assert.True(On("ExitWindow"));
        // 싫어요 inside ExitWindow closes it without quitting.
        Run("tap ExitWindow/싫어요");
        Assert.False(On("ExitWindow"));
        Assert.DoesNotContain("quit", Printed);
        // Escape reopens the window, and Exit is what prints quit.
        Run("key escape", "tap Exit");
        Assert.Contains("quit", Printed);
    }

    [Fact]
    public void AttractTurretFiresAtLevel100AtAJumpingDummy()
    {
        Load("Main");
        // The short wait lets the Player-tagged dummy exist before its position is taken.
        Run("wait 0.1");
        Transform dummy = GameObject.FindWithTag("Player").transform;
        Vector3 first = dummy.position;
        Run("wait 5");
        Assert.Equal(100, Get<Turret>("터렛").level);
        // Looks for an active object named after a public GameObject field of Turret plus (Clone),
        // that is, a spawned prefab.
        Assert.Contains(typeof(Turret).GetFields(), f => f.FieldType == typeof(GameObject) && GameObject.Find(f.Name + "(Clone)") != null);
        Assert.NotEqual(first, dummy.position);
    }

    [Fact]
    public void AdBannerShowsWhenCounterRunsOutThenSlidesAway()
    {
        Load("Main");
        // As AdCheckShowsBannerOnlyBelowZero traces, a check within 2.1 s lowers the counter by
        // one; dropping below zero shows the banner and resets it to 30.
        Run("wait 2.1");
        Assert.Equal(30, Int("AdvCounter"));
        Assert.True(On("AdBanner"));
        Assert.Equal("ment en", Get<SpriteRenderer>("ment").sprite.name);
        Run("wait 5");
        Assert.False(On("AdBanner"));
        // Five seconds later the banner is gone and ment has slid to x -17 or further left.
        Assert.True(Find("ment").transform.position.x <= -17);
    }

    [Fact]
    public void RecordsShowSavedValues()
    {
        Load("Main");
        // Times are seconds: 125 shows as 2 : 05 and 3605 as 60 : 05, so minutes are not folded
        // into hours.
        Save("BestTimer", 125);
        Save("TotalTimer", 3605);
        Save("BestCoin", 7 * 17645);
        // Coin records are divided by 17645 and truncated: 12 * 17645 + 100 shows 12.
        Save("TotalCoin", 12 * 17645 + 100);
        Save("PlayCount", 4);
        Save("TotalPerfect", 2);
        Run("tap 레코드");
        string[] texts = { "bestTime", "totalTime", "bestCoin", "totalCoin", "playCount", "perfectCount" };
        Assert.Equal(new[] { "2 : 05", "60 : 05", "7", "12", "4", "2" }, texts.Select(Shown));
        Assert.All(texts, t => Assert.True(Get<Text>(t).enabled));
    }

    [Fact]
    public void ReviewYesOpensStorePaysAndDropsCoinsLater()
    {
        Load("Main");
        // 쓸래요 opens a URL and adds 500 coins at once: 500 * 17645 = 8,822,500.
        Run("tap 쓸래요");
        Assert.Contains("open URL ", Printed);
        Assert.Equal(8822500, Int("Coin"));
        Assert.False(On("Review"));
        // The coin popup is off at 2.8 s, on by 3.2 s and off again by 5.2 s after the tap.
        Run("wait 2.8");
        Assert.False(On("코인획득"));
        Run("wait 0.4");
        Assert.True(On("코인획득"));
        Run("wait 2");
        Assert.False(On("코인획득"));
    }

    [Fact]
    public void ReviewNoGivesNothing()
    {
        Load("Main");
        Run("tap Review/싫어요");
        Assert.False(On("Review"));
        Run("wait 3.2");
        Assert.False(On("코인획득"));
        Assert.Equal(0, Int("Coin"));
    }

    [Fact]
    public void HitCounterShowsOneAfterOneHit()
    {
        Load("Main");
        // A bare object holding a Text and a Score; one AddScore writes count 1 into the label.
        var go = new GameObject("hits");
        Text text = go.AddComponent<Text>();
        go.AddComponent<Score>().AddScore();
        Assert.Equal("피격횟수 : 1", text.text);
    }

    [Fact]
    public void SignsInWhenMainLoads()
    {
        Load("Main");
        Assert.Contains("signed in", Printed);
        // True here, so loading Main activates a platform other than NoPlatform, which never
        // authenticates.
        Assert.True(Social.localUser.authenticated);
    }
}

public class OptionTests : GameTest
{
    [Fact]
    public void TogglesAreSavedAndMusicFollowsAtOnce()
    {
        Load("Main");
        // All three switches start on, so one tap each stores 0.
        Run("tap Option", "tap Option_M", "tap Option_E", "tap Option_V");
        Assert.Equal(new[] { 0, 0, 0 }, new[] { Int("srBGM"), Int("srEFF"), Int("srVIB") });
        Assert.False(Drawn("Option_M"));
        // Music stops as soon as its switch goes off, without a reload.
        Assert.False(Get<AudioSource>("bgm").enabled);
        Run("tap Option_V");
        Assert.Equal(1, Int("srVIB"));
        Assert.Contains("vibrate", Printed);
    }

    [Fact]
    public void KnobDragSetsVolumeLiveAndSavesOnReleaseArrowsStep()
    {
        Load("Main");
        // The knob starts at x -1.15; the expected values fit volume = (x + 3.15) / 4, so -1.15 is
        // 0.5 and x 0 gives 0.7875.
        Run("tap Option", "touch -1.15 5", "drag 0 5");
        Assert.Equal(0.7875f, Get<AudioSource>("bgm").volume, 3);
        // While the finger is down the volume changes live but bgmControl is not yet written.
        Assert.Equal(0f, Float("bgmControl"));
        Run("release");
        Assert.Equal(0.7875f, Float("bgmControl"), 3);
        // Arrows step by 0.025: music 0.7875 to 0.8125, effects 0.5 to 0.475.
        Run("tap Option_M_U", "tap Option_E_D");
        Assert.Equal(0.8125f, Float("bgmControl"), 3);
        Assert.Equal(0.475f, Float("effControl"), 3);
    }

    [Fact]
    public void SensitivityStepsAndIsSavedPerMode()
    {
        Load("Main");
        // Sensitivity starts at 2 and steps by 0.1; in mode 0 one value goes under LRWSensitive0,
        // 1 and 2 alike.
        Run("tap Option", "tap Option_S_U");
        Assert.Equal("2.1", Shown("txtSensitivity"));
        Assert.All(new[] { 0, 1, 2 }, m => Assert.Equal(2.1f, Float("LRWSensitive" + m), 3));
        Run("tap Option_S_D", "tap Option_S_D");
        Assert.Equal(1.9f, Float("LRWSensitive0"), 3);
        // After Relat the step writes LRWSensitive4 only, starting from 2, while mode 0 keeps 1.9.
        Run("tap Relat", "tap Option_S_U");
        Assert.Equal(2.1f, Float("LRWSensitive4"), 3);
        Assert.Equal(1.9f, Float("LRWSensitive0"), 3);
    }

    [Fact]
    public void HoldingSensitivityRepeatsAfterThirtyFrames()
    {
        Load("Main");
        // Holding at (3, 2) raises sensitivity: at 0.45 s only the first step has landed, by 1.05
        // s repeats pass 2.5.
        Run("tap Option", "touch 3 2", "wait 0.45");
        Assert.Equal(2.1f, Float("LRWSensitive0"), 3);
        Run("wait 0.6");
        Assert.True(Float("LRWSensitive0") > 2.5f);
    }

    [Fact]
    public void ModeWithoutSavedSensitivityShowsTwo()
    {
        Load("Main");
        // Mode 0 drops to 1.9, but Relat has nothing saved and shows 2.
        Run("tap Option", "tap Option_S_D", "tap Relat");
        Assert.Equal("2", Shown("txtSensitivity"));
    }

    [Fact]
    public void SensitivityStopsNearItsLimits()
    {
        Load("Main");
        Run("tap Option", "touch 3 2", "wait 6");
        float top = Float("LRWSensitive0");
        Run("wait 2", "release");
        Assert.Equal(top, Float("LRWSensitive0"));
        // Float steps of 0.1 from 2 end one step past 5.
        Assert.InRange(top, 4.95f, 5.11f);
        // Holding (-5, 2) lowers it, and ten seconds end at 0.2.
        Run("touch -5 2", "wait 10", "release");
        Assert.Equal(0.2f, Float("LRWSensitive0"), 3);
    }

    [Fact]
    public void KnobStaysWithinItsRange()
    {
        Load("Main");
        // Dragging far right stops the knob at x 1.15, which is 1.075, and the up arrow keeps it
        // there.
        Run("tap Option", "touch -1.15 5", "drag 9 5", "release", "tap Option_M_U");
        Assert.Equal(1.15f, Find("Option_M_").transform.position.x, 3);
        Assert.Equal(1.075f, Float("bgmControl"), 3);
        // Dragging far left stops at x -3.15, which is 0, and the down arrow keeps 0.
        Run("touch 1.15 5", "drag -9 5", "release", "tap Option_M_D");
        Assert.Equal(-3.15f, Find("Option_M_").transform.position.x, 3);
        Assert.Equal(0f, Float("bgmControl"), 3);
    }

    [Fact]
    public void ModeChoiceIsSavedAndHighlightedWithTiltPivotOnlyInTilt()
    {
        Load("Main");
        Run("tap Option", "tap Tilt");
        Assert.Equal(5, Int("LRW"));
        Assert.True(On("TiltPivot"));
        Run("tap Relat");
        Assert.Equal(4, Int("LRW"));
        Assert.False(On("TiltPivot"));
        // The chosen mode button is opaque, the others at alpha 0.4.
        Assert.Equal(1f, Get<SpriteRenderer>("Relat").color.a);
        Assert.Equal(0.4f, Get<SpriteRenderer>("Tilt").color.a, 3);
    }
}

public class ShopTests : GameTest
{
    [Fact]
    public void PatternPagesStopAtFirstAndLast()
    {
        Load("Main");
        // Pages hold six patterns: index = (page - 1) * 6 + slot - 1, so 21 patterns make four
        // pages, the last with three. Left on page 1 stays there.
        Run("tap ShopButton", "tap 상점페이지버튼 좌");
        Assert.Equal("1 / 4", Shown("page"));
        Assert.Equal("Saw", Shown("itemName 1"));
        // Three right taps reach page 4; the fourth does nothing.
        Run(Enumerable.Repeat("tap 상점페이지버튼 우", 4).ToArray());
        Assert.Equal("4 / 4", Shown("page"));
        Assert.Equal("Agent", Shown("itemName 1"));
        Assert.True(On("Item 3"));
        Assert.False(On("Item 4"));
    }

    [Fact]
    public void CharacterListAndCoinsShow()
    {
        Load("Main");
        Coins(1234);
        Run("tap ShopButton", "tap 캐릭터 버튼");
        Assert.Equal("1234", Shown("coins"));
        Assert.Equal("1 / 1", Shown("page"));
        Assert.Equal(new[] { "Basic", "Cat", "Robot" }, new[] { 1, 2, 3 }.Select(i => Shown("itemName " + i)));
        Assert.False(On("Item 4"));
        Assert.Equal("PatternButton", Get<SpriteRenderer>("캐릭터 버튼").sprite.name);
        // Basic is owned from first launch, so only Cat's buy button is drawn here.
        Assert.False(Drawn("Item 1/구매버튼 2"));
        Assert.True(Drawn("Item 2/구매버튼 2"));
    }

    [Fact]
    public void BuyingAPatternAndACharacterThroughConfirm()
    {
        Save("isPurchasedCharacters2", 1);
        Save("isSelectedCharacter", 2);
        Load("Main");
        Coins(2500);
        // Page 2 slot 5 is pattern 10 (6 + 4); its buy button opens the 10P confirmation.
        Run("tap ShopButton", "tap 상점페이지버튼 우", "tap Item 5/구매버튼 1");
        Assert.True(On("10P"));
        Run("tap 구매확정");
        Assert.False(On("10P"));
        // 2500 - 1500 leaves 1000, so a pattern costs 1500; the bought pattern is owned and
        // switched on.
        Assert.Equal(1000 * 17645, Int("Coin"));
        Assert.Equal("1000", Shown("coins"));
        Assert.Equal(new[] { 1, 1 }, new[] { Int("isPurchasedPattern10"), Int("isCheckedPattern10") });
        Run("tap 캐릭터 버튼", "tap Item 2/구매버튼 2");
        Assert.True(On("1C"));
        Run("tap 구매확정");
        // 1000 - 1000 leaves 0, so a character costs 1000; buying Cat keeps Robot selected.
        Assert.Equal(0, Int("Coin"));
        Assert.Equal(1, Int("isPurchasedCharacters1"));
        Assert.Equal(2, Int("isSelectedCharacter"));
        Assert.True(Drawn("Item 3/체크"));
    }

    [Fact]
    public void TooFewCoinsDoNothingAndNoCancels()
    {
        Load("Main");
        // 1499 is one short of a pattern, so no buy window opens, yet it covers a character, whose
        // window 놉 cancels.
        Coins(1499);
        Run("tap ShopButton", "tap 상점페이지버튼 우", "tap Item 5/구매버튼 1");
        Assert.False(On("buy") || On("buyEng"));
        Run("tap 캐릭터 버튼", "tap Item 2/구매버튼 2", "tap 놉");
        Assert.False(On("1C"));
        Assert.Equal(1499 * 17645, Int("Coin"));
        Assert.Equal(0, Int("isPurchasedCharacters1"));
    }

    [Fact]
    public void UncheckingBelowTenShowsTheWarningForASecond()
    {
        Load("Main");
        // With only the ten first-launch patterns checked, unchecking pattern 0 is refused and the
        // warning shows for about a second.
        Run("tap ShopButton", "tap Item 1/체크");
        Assert.True(On("wanringEng"));
        Assert.Equal(1, Int("isCheckedPattern0"));
        Assert.True(Drawn("Item 1/체크"));
        Run("wait 1.1");
        Assert.False(On("wanringEng"));
    }

    [Fact]
    public void WithElevenPatternsOnEachCanBeSwitchedOffOnce()
    {
        Load("Main");
        Coins(1500);
        // Pattern 20 is page 4 slot 3; buying it makes eleven checked.
        Run("tap ShopButton", "tap 상점페이지버튼 우", "tap 상점페이지버튼 우", "tap 상점페이지버튼 우", "tap Item 3/구매버튼 1", "tap 구매확정");
        Assert.Equal(1, Int("isCheckedPattern20"));
        // Off leaves ten, which is allowed; back on restores eleven before the next.
        void OffAndOn(int slot, int index)
        {
            Run($"tap Item {slot}/체크");
            Assert.Equal(0, Int("isCheckedPattern" + index));
            Run($"tap Item {slot}/체크");
            Assert.Equal(1, Int("isCheckedPattern" + index));
        }
        OffAndOn(3, 20);
        Run("tap 상점페이지버튼 좌", "tap 상점페이지버튼 좌", "tap 상점페이지버튼 좌");
        // Page 1 slots 1 to 6 are patterns 0 to 5, then page 2 slots 1 to 4 are 6 to 9.
        for (int i = 0; i < 6; i++) OffAndOn(i + 1, i);
        Run("tap 상점페이지버튼 우");
        for (int i = 6; i < 10; i++) OffAndOn(i - 5, i);
        Assert.False(On("wanringEng"));
    }

    [Fact]
    public void CheckSelectsAnOwnedCharacterOnly()
    {
        Load("Main");
        // Saved after load but before the shop opens, and the list picks it up.
        Save("isPurchasedCharacters2", 1);
        Run("tap ShopButton", "tap 캐릭터 버튼", "tap Item 3/체크");
        Assert.Equal(2, Int("isSelectedCharacter"));
        Assert.True(Drawn("Item 3/체크"));
        Assert.False(Drawn("Item 1/체크"));
        // Cat is not owned, so its check leaves Robot selected.
        Run("tap Item 2/체크");
        Assert.Equal(2, Int("isSelectedCharacter"));
    }

    [Fact]
    public void ImagePreviewsACharacterForASecond()
    {
        Load("Main");
        Run("tap ShopButton", "tap 캐릭터 버튼", "tap Item 2/이미지");
        Assert.True(Drawn("shield"));
        Assert.Equal("Cat", Get<SpriteRenderer>("shield").sprite.name);
        Run("wait 1.1");
        Assert.False(Drawn("shield"));
    }
}

public class RuleTests : GameTest
{
    [Fact]
    public void MemoryPoolHandsBackRemovedItemsAndGrows()
    {
        var pool = new MemoryPool();
        pool.Create(new GameObject("bullet"), 2);
        GameObject a = pool.NewItem(), b = pool.NewItem();
        pool.RemoveItem(a);
        Assert.False(a.activeSelf);
        // A removed item is inactive and the next NewItem hands it back.
        Assert.Same(a, pool.NewItem());
        // With both in use, NewItem grows the pool with a third, active object.
        GameObject c = pool.NewItem();
        Assert.True(c.activeSelf);
        Assert.NotSame(a, c);
        Assert.NotSame(b, c);
    }

    [Fact]
    public void FirstLaunchOwnsTenPatternsAndOneCharacterOnce()
    {
        Load("Main");
        // The purchase and check flags of patterns 0 to 9 add up to 2; pattern 10 shows where the
        // defaults stop.
        Assert.All(Enumerable.Range(0, 10), i => Assert.Equal(2, Int("isPurchasedPattern" + i) + Int("isCheckedPattern" + i)));
        Assert.Equal(0, Int("isPurchasedPattern10"));
        Assert.Equal(1, Int("isPurchasedCharacters0"));
        Save("isCheckedPattern3", 0);
        Load("Main");
        // The reload keeps pattern 3 unchecked, so the defaults are written on first launch only.
        Assert.Equal(0, Int("isCheckedPattern3"));
    }

    [Fact]
    public void NewSceneUnpausesPlay()
    {
        Load("Main");
        GameManager.bPause = true;
        Time.timeScale = 0;
        Run("tap Start");
        Assert.Equal("Play", Application.loadedLevelName);
        Assert.False(GameManager.bPause);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AdCheckShowsBannerOnlyBelowZero()
    {
        Load("Main");
        // From 1, the first check leaves 0 with no banner; the next goes below zero, shows it and
        // resets to 30.
        Save("AdvCounter", 1);
        Run("wait 2.1");
        Assert.Equal(0, Int("AdvCounter"));
        Assert.False(On("AdBanner"));
        Run("wait 2");
        Assert.Equal(30, Int("AdvCounter"));
        Assert.True(On("AdBanner"));
    }

    [Fact]
    public void ChoicesMadeInMainReachPlay()
    {
        Load("Main");
        Coins(1500);
        Save("isPurchasedCharacters2", 1);
        // In Main: music off, pattern 10 bought, pattern 0 unchecked (allowed with eleven
        // checked), Robot selected.
        Run("tap Option", "tap Option_M", "tap OptionOff", "tap ShopButton", "tap 상점페이지버튼 우", "tap Item 5/구매버튼 1", "tap 구매확정",
            "tap 상점페이지버튼 좌", "tap Item 1/체크", "tap 캐릭터 버튼", "tap Item 3/체크", "tap ShopReturn");
        foreach (var (mode, control) in new[] { ("UnFixed", "DPadWarp"), ("Relat", "RelativeDrag"), ("Follow", "TouchDrag") })
        {
            // From the second round on the test is in Play and escapes back first.
            if (Application.loadedLevelName == "Play") Run("key escape");
            // Each round raises its mode's sensitivity from 2 to 2.1.
            Run("tap Option", "tap " + mode, "tap Option_S_U", "tap OptionOff", "tap Start");
            Assert.True(On(control), mode);
            Assert.False(On("DPad"), mode);
        }
        // Follow was set last, so TouchDrag holds 2.1.
        Assert.Equal(2.1f, Get<TouchDrag>("TouchDrag").speedMagnification, 3);
        Assert.False(Get<AudioSource>("bgm").enabled);
        Assert.Equal("Robot", Get<SpriteRenderer>("Character").sprite.name);
        // Turret's private array is indexed like the isCheckedPattern keys: 1 to 10 on, 0 off, as
        // set above.
        var active = (bool[])typeof(Turret).GetField("isCheckedPattern", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<Turret>("터렛"));
        Assert.Equal(Enumerable.Range(1, 10), Enumerable.Range(0, 21).Where(i => active[i]));
    }
}
