// The Main scene: menu buttons, the attract-mode turret, the option, shop, credit and record panels and the windows.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

static class MainScene
{
    /// <summary>
    /// Shown pattern names, in the same order as PatternsEng. Both arrays hold 21 entries, the
    /// count AddTurret gives as patternMax, and Shop makes one blank image per entry, named pattern
    /// 1 to pattern 21.
    /// </summary>
    static readonly string[] Patterns =
    {
        "쏘우", "삼각자", "물고기탄", "뽜이아볼", "소행성", "푳창", "당근", "폭봘", "슈리켄", "천본남", "눈",
        "탄", "허니로즈", "미니터렛", "추적자", "지구본", "터렛 고리", "시계추", "요원", "가래떡", "과녁",
    };
    static readonly string[] PatternsEng =
    {
        "Saw", "Set Square", "Fish", "Fireball", "Asteroid", "Spear", "Carrot", "Bomb", "Shuriken", "Needles", "Eye",
        "Bullets", "Honey Rose", "Mini Turret", "Chaser", "Globe", "Turret Ring", "Pendulum", "Agent", "Rice Cake", "Target",
    };
    /// <summary>
    /// Six control modes. Option lays out their boxes along y 0 at x -10, -6, -2, 2, 6 and 10, and
    /// stores their renderers in LRW in this order.
    /// </summary>
    static readonly string[] Modes = { "Left", "Right", "UnFixed", "Follow", "Relat", "Tilt" };

    public static void Build()
    {
        // Begin comes first so that the camera, GameManager and UIManager exist before the turret,
        // which is handed ui.
        UIManager ui = Begin();
        // The turret is built before Option, which takes its canvas scaler and bgm source.
        Turret turret = AddTurret(true, ui);
        string[] menu = { "Start", "Option", "ShopButton", "Credit", "레코드" };
        // Five menu buttons sit on one row at y -7.2 and z 0, spaced 4 apart at x -10, -6, -2, 2
        // and 6. They have no parent and are never hidden.
        for (int i = 0; i < menu.Length; i++)
        {
            Button(menu[i], null, -10 + 4 * i, -7.2f, 0);
        }
        // Each panel is built in full, then made inactive by Hide and stored on UIManager, whose
        // Open methods set it active again.
        ui.option = Hide(Option(turret));
        ui.shop = Hide(Shop(ui));
        ui.credit = Hide(Window("CreditPanel", null, TopRow, -1, ("CreditOff", 8)));
        ui.record = Hide(Record());
        // Review stores nothing on UIManager. Its window is left active, and only its coin button
        // is hidden.
        Review();
        // ExitWindow is the object UIManager.Exit activates on Escape while Main is loaded.
        ui.exitWindow = Hide(Window("ExitWindow", null, TopRow, -2, ("Exit", -12), ("싫어요", -10)));
        ui.adBanner = Hide(AdBanner());
    }

    /// <summary>
    /// A tappable box at x -10. Only its SpriteRenderer is returned, and OptionManager keeps that.
    /// </summary>
    static SpriteRenderer Toggle(string name, Transform parent, float y) => Box(name, parent, -10, y, -1).GetComponent<SpriteRenderer>();

    /// <summary>A knob that slides between x -3.15 and 1.15, with its down and up arrows either side.</summary>
    static GameObject Slider(string name, Transform parent, float y)
    {
        Arrows(name, parent, y);
        return Box(name, parent, -1.15f, y, -1);
    }

    /// <summary>
    /// The down arrow goes at x -5 and the up arrow at x 3. Each is named with D or U added, so
    /// Option_M_ gives Option_M_D and Option_M_U.
    /// </summary>
    static void Arrows(string name, Transform parent, float y)
    {
        Box(name + "D", parent, -5, y, -1);
        Box(name + "U", parent, 3, y, -1);
    }

    static GameObject Option(Turret turret)
    {
        // The panel and its parts sit at z -1, one step nearer the camera at z -10 than the z 0
        // menu buttons.
        GameObject panel = Make("OptionPanel", null, 0, 0, -1);
        Transform p = panel.transform;
        var om = panel.AddComponent<OptionManager>();
        om.srBgm = Toggle("Option_M", p, 5);
        om.srEff = Toggle("Option_E", p, 3.5f);
        om.srVib = Toggle("Option_V", p, 2);
        // Music and effects each get a knob and arrows on the same rows as their toggles, y 5 and
        // 3.5. Sensitivity at y 2 gets arrows only and shows its value in txtSensitivity.
        om.bgmControl = Slider("Option_M_", p, 5);
        om.effControl = Slider("Option_E_", p, 3.5f);
        Arrows("Option_S_", p, 2);
        om.txtSensitivity = Label("txtSensitivity", p);
        om.LRW = new SpriteRenderer[Modes.Length];
        for (int i = 0; i < Modes.Length; i++)
        {
            om.LRW[i] = Box(Modes[i], p, -10 + 4 * i, 0, -1).GetComponent<SpriteRenderer>();
        }
        // TiltPivot gets a sprite but no collider.
        om.TiltPivot = Make("TiltPivot", p, 10, -2, -1);
        Look(om.TiltPivot);
        // The panel shares the turret's canvas scaler and bgm source, while effs is a separate
        // source parented to the panel.
        om.canvasScaler = turret.canvasScaler;
        om.bgmSource = turret.bgm;
        om.effs = Audio("eff", p);
        Button("OptionOff", p, 10, TopRow, -1);
        return panel;
    }

    static GameObject Shop(UIManager ui)
    {
        GameObject panel = Make("ShopPanel", null, 0, 0, -1);
        Transform p = panel.transform;
        var buttons = new List<ChangeSprite>();
        // Six slots and eight texts: indexes 0 to 5 hold the slot names, 6 the page and 7 the
        // coins.
        var slots = new GameObject[6];
        var images = new SpriteRenderer[6];
        var texts = new Text[8];
        for (int i = 0; i < 6; i++)
        {
            // Slots form two rows of three, with x at -9, -1 or 7 and y at 3.5 or -1.5. For i = 4,
            // x = -9 + 8 * 1 = -1 and y = 3.5 - 5 * 1 = -1.5. Child offsets are added to these
            // values, so every position is absolute.
            float x = -9 + 8 * (i % 3), y = 3.5f - 5 * (i / 3);
            slots[i] = Make("Item " + (i + 1), p, x, y, -1);
            Transform s = slots[i].transform;
            buttons.Add(Button("이미지", s, x - 2, y + 0.5f, -0.5f));
            // buttons[^1] is the image button just added. It lies at z -0.5, behind the slot's z
            // -1 buttons.
            images[i] = buttons[^1].GetComponent<SpriteRenderer>();
            buttons.Add(Button("구매버튼 1", s, x + 1.5f, y + 1.2f, -1));
            buttons.Add(Button("구매버튼 2", s, x + 3, y + 1.2f, -1));
            buttons.Add(Button("체크", s, x + 1.5f, y - 0.3f, -1));
            // The pattern activation box is a Box, not a Button, so it has no ChangeSprite and
            // stays out of buttons and the sm link below.
            Box("패턴 활성화 버튼", s, x + 3, y - 0.3f, -1);
            buttons.Add(Button("연습 버튼", s, x + 1.5f, y - 1.8f, -1));
            // Item names are parented to the panel, not to the slot, and start with their text
            // disabled.
            texts[i] = Label("itemName " + (i + 1), p, false);
        }
        texts[6] = Label("page", p, false);
        texts[7] = Label("coins", p, false);
        buttons.Add(Button("상점페이지버튼 좌", p, -12, -5.2f, -1));
        buttons.Add(Button("상점페이지버튼 우", p, -10, -5.2f, -1));
        buttons.Add(Button("캐릭터 버튼", p, -6, -5.2f, -1));
        // ShopReturn, like the confirm windows' 놉 buttons, is not put in buttons, so it gets no
        // sm.
        Button("ShopReturn", p, 12, TopRow, -1);
        // Each confirm window adds its 구매확정 button, making 35 buttons in all: five per slot, three
        // along the bottom and two confirms.
        ui.buy = Confirm("buy", p, buttons);
        ui.buyEng = Confirm("buyEng", p, buttons);

        Sprite[] characters = CharacterSprites();
        // The preview at z -1.5 reuses the three character sprites. Its renderer is added hidden
        // below and given to ShopManager as shield.
        GameObject preview = Make("shield", p, 0, 0, -1.5f);
        var shield = preview.AddComponent<Shield>();
        shield.None = true;
        shield.image = characters;

        // ShopManager sits on the last child: its OnEnable calls the character button, which must be awake by then.
        var sm = Make("ShopManager", p, 0, 0, -1).AddComponent<ShopManager>();
        sm.shield = Look(preview, false);
        // Both warnings are inactive objects at (0, -3, -2), and Look still gives each of them a
        // sprite.
        sm.wanring = Hide(Make("wanring", p, 0, -3, -2));
        sm.wanringEng = Hide(Make("wanringEng", p, 0, -3, -2));
        Look(sm.wanring);
        Look(sm.wanringEng);
        sm.buy = ui.buy;
        sm.buyEng = ui.buyEng;
        sm.patternName = Patterns;
        sm.patternNameEng = PatternsEng;
        // One blank sprite per pattern name, so patternImage, patternName and patternNameEng share
        // indexes.
        sm.patternImage = new Sprite[Patterns.Length];
        for (int i = 0; i < Patterns.Length; i++)
        {
            sm.patternImage[i] = Blank("pattern " + (i + 1));
        }
        sm.characterName = Characters;
        sm.characterNameEng = CharactersEng;
        sm.characterImage = characters;
        sm.itemNameText = texts;
        sm.itemImage = images;
        sm.slot = slots;
        // ShopManager exists only from the line above, so linking it to every collected button has
        // to come last.
        foreach (ChangeSprite button in buttons)
        {
            button.sm = sm;
        }
        return panel;
    }

    /// <summary>A buy confirmation window; both languages share one place so a tap by name reaches the shown one.</summary>
    static GameObject Confirm(string name, Transform parent, List<ChangeSprite> buttons)
    {
        // The buttons sit at z -2, nearer the camera than the shop's z -1 buttons, so a raycast
        // where they overlap meets the confirm first. 구매확정 is at x -3 and 놉 at x -1.
        GameObject window = Window(name, parent, TopRow, -2, ("구매확정", -3), ("놉", -1));
        // transform.Find searches the window's direct children, which is where Window put 구매확정.
        buttons.Add(window.transform.Find("구매확정").GetComponent<ChangeSprite>());
        return Hide(window);
    }

    static GameObject Record()
    {
        // 기록실Off sits on the top row at x 6, and all six labels start disabled.
        GameObject panel = Window("RecordPanel", null, TopRow, -1, ("기록실Off", 6));
        Transform p = panel.transform;
        var record = panel.AddComponent<Record>();
        record.bestTime = Label("bestTime", p, false);
        record.totalTime = Label("totalTime", p, false);
        record.bestCoin = Label("bestCoin", p, false);
        record.totalCoin = Label("totalCoin", p, false);
        record.playCount = Label("playCount", p, false);
        record.perfectCount = Label("perfectCount", p, false);
        return panel;
    }

    static void Review()
    {
        GameObject window = Window("Review", null, TopRow, -2, ("쓸래요", 2), ("싫어요", 4));
        var review = window.AddComponent<ReviewWindow>();
        review.en = Blank("coin en");
        // The coin button has no parent, so it is hidden on its own, apart from the review window.
        review.coinDrop = Hide(Button("코인획득", null, -6.5f, TopRow, -2).gameObject);
    }

    static GameObject AdBanner()
    {
        GameObject panel = Make("AdBanner", null, 0, 0, -1);
        var ad = panel.AddComponent<AdChange>();
        // AdChange gets the banner itself as panel, plus a ment sprite at (10, -4, -1).
        ad.panel = panel;
        ad.ment = Make("ment", panel.transform, 10, -4, -1);
        Look(ad.ment);
        ad.en1 = Blank("ment en");
        return panel;
    }
}
