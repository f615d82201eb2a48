// The Play scene: the turret with its texts, the player with hearts, report and revive windows, the character and the five controls.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

static class PlayScene
{
    public static void Build()
    {
        UIManager ui = Begin();
        // Only a ChangeSprite passes Escape on to UIManager.Exit, and no button of Play is shown during a run.
        ui.gameObject.AddComponent<ChangeSprite>();
        // UIManager's eight public GameObject fields, option through adBanner, each get a hidden
        // empty child named after them. This way its Open, BuyClose and Exit methods find an
        // object in Play, where none of those panels is built.
        foreach (FieldInfo field in typeof(UIManager).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(ui, Hide(Make(field.Name, ui.transform)));
            }
        }
        // False marks this turret as not the Main scene's one.
        Turret turret = AddTurret(false, ui);
        Texts(turret);
        Player player = AddPlayer(turret);
        AddCharacter(player.gameObject);
        Controls(player);
    }

    static void Texts(Turret turret)
    {
        // All turret texts hang under the Canvas object made by AddTurret.
        Transform canvas = turret.canvasScaler.transform;
        turret.percent = Label("percent", canvas);
        turret.stimer = Label("stimer", canvas);
        turret.timer = Label("timer", canvas, false);
        turret.coin = Label("coin", canvas, false);
        turret.stage = Label("stage", canvas, false);
        turret.bonus = Label("bonus", canvas, false);
        turret.sLevel = Label("sLevel", canvas);
        // sLevel stays enabled but fully transparent, and perfect is likewise a shown sprite with
        // alpha 0.
        turret.sLevel.color = new Color(1, 1, 1, 0);
        turret.perfect = Look(Make("perfect"), true, 0);
    }

    static Player AddPlayer(Turret turret)
    {
        GameObject go = Make("Player", null, 0, -5, 0);
        go.tag = "Player";
        Look(go);
        go.AddComponent<Rigidbody2D>();
        var player = go.AddComponent<Player>();
        player.turret = turret;
        // The shield child starts at the player's own place, (0, -5), with its renderer hidden.
        player.Shield = Make("Shield", go.transform, 0, -5, 0);
        Look(player.Shield, false);
        player.shieldEff = Audio("shieldEff", go.transform);
        player.life = Make("life");
        // Ten hearts in a row at y 7, from x -13 in steps of 0.8, so the tenth is at -13 + 0.8 * 9
        // = -5.8.
        for (int i = 0; i < 10; i++)
        {
            Look(Make("heart " + (i + 1), player.life.transform, -13 + 0.8f * i, 7, 0));
        }
        player.heart = Make("heart");
        Look(player.heart, false);
        // Report is a window at z -2 with a single Start button at (0, -2).
        player.Report = Hide(Window("Report", null, -2, -2, ("Start", 0)));
        player.GResurrect = Window("Resurrect", null, 0, -2, ("광고 말풍선", -2), ("싫어요", 2));
        // The player link is set before Hide, because ResurrectWindow.OnDisable sends its messages
        // to that object.
        player.GResurrect.AddComponent<ResurrectWindow>().player = go;
        Hide(player.GResurrect);
        // The pad gets its sprite and knob later, in Controls.
        player.DPad = Make("DPad", null, -10, -5, 0);
        return player;
    }

    static void AddCharacter(GameObject player)
    {
        // The character starts at the player's place. Shield gets both transforms: prs for the
        // player and trs for itself.
        GameObject go = Make("Character", null, 0, -5, 0);
        Look(go);
        go.AddComponent<AudioSource>();
        var shield = go.AddComponent<Shield>();
        shield.prs = player.transform;
        shield.trs = go.transform;
        shield.image = CharacterSprites();
        // One clip per character, named Basic, Cat and Robot, in the same order as the sprites.
        shield.audioC = new AudioClip[CharactersEng.Length];
        for (int i = 0; i < CharactersEng.Length; i++)
        {
            shield.audioC[i] = new AudioClip { name = CharactersEng[i] };
        }
    }

    /// <summary>A knob of radius 2 in its pad, both at the pad's place.</summary>
    static GameObject Knob(GameObject pad, bool shown)
    {
        Vector3 p = pad.transform.position;
        GameObject knob = Make(pad.name + "Knob", pad.transform, p.x, p.y, p.z);
        knob.transform.localScale = Vector3.one * 2;
        Look(knob, shown);
        return knob;
    }

    static void Controls(Player link)
    {
        GameObject player = link.gameObject;
        Look(link.DPad);
        // The D-pad and its knob are shown, while the warp pad below keeps both hidden.
        Knob(link.DPad, true).AddComponent<DPadMover>().Link = player;

        GameObject warpPad = Make("DPadWarp");
        var warper = Knob(warpPad, false).AddComponent<DPadWarper>();
        warper.Link = player;
        // sr holds the pad's renderer first and the knob's second. Look on the pad runs only here,
        // after Knob has placed the knob.
        warper.sr = new[] { Look(warpPad, false), warper.GetComponent<SpriteRenderer>() };

        var drag = Make("TouchDrag").AddComponent<TouchDrag>();
        drag.Link = player;
        // The touch point is a child of TouchDrag at the origin and is also its target.
        drag.point = Make("point", drag.transform).transform;
        drag.target = drag.point;

        // Five controls in all, each linked to the player: D-pad, warp pad, touch drag, relative
        // drag and tilt.
        Make("RelativeDrag").AddComponent<RelativeDrag>().Link = player;
        Make("TiltMover").AddComponent<TiltMover>().Link = player;
    }
}
