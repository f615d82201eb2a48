// The scenes the start builds, Main and Play, and the small builders both of them use.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The y shared by the top-row buttons, such as OptionOff, ShopReturn and the confirm and exit
    /// buttons.
    /// </summary>
    internal const float TopRow = 6.8f;
    /// <summary>
    /// Both character arrays share indexes. CharacterSprites and the character clips follow the
    /// order of CharactersEng.
    /// </summary>
    internal static readonly string[] Characters = { "기본", "고양이", "로봇" };
    internal static readonly string[] CharactersEng = { "Basic", "Cat", "Robot" };

    public static void Register()
    {
        // Program registers both builders and then loads Main by name.
        Host.RegisterScene("Main", MainScene.Build);
        Host.RegisterScene("Play", PlayScene.Build);
    }

    internal static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // The position is set before any parent, and callers pass absolute coordinates; Shop, for
        // one, adds its offsets to the slot's x and y.
        go.transform.position = new Vector3(x, y, z);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        return go;
    }

    internal static GameObject Hide(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// A sprite with a name and no image, and show prints that name.
    /// </summary>
    internal static Sprite Blank(string name) => new Sprite { name = name };

    internal static Sprite[] CharacterSprites()
    {
        var sprites = new Sprite[CharactersEng.Length];
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i] = Blank(CharactersEng[i]);
        }
        return sprites;
    }

    internal static SpriteRenderer Look(GameObject go, bool shown = true, float alpha = 1)
    {
        var sr = go.AddComponent<SpriteRenderer>();
        // The sprite is named after the object, so show prints the object's own name as sprite
        // until a script changes it.
        sr.sprite = Blank(go.name);
        sr.enabled = shown;
        sr.color = new Color(1, 1, 1, alpha);
        return sr;
    }

    internal static GameObject Box(string name, Transform parent, float x, float y, float z)
    {
        GameObject go = Make(name, parent, x, y, z);
        Look(go);
        // The collider keeps its default size of one, so the raycast area is a one-unit square
        // unless the object is scaled.
        go.AddComponent<BoxCollider>();
        return go;
    }

    internal static ChangeSprite Button(string name, Transform parent, float x, float y, float z)
    {
        var button = Box(name, parent, x, y, z).AddComponent<ChangeSprite>();
        // before is the blank sprite Look just set, and after is a new one named push plus the
        // button name, such as push Start.
        button.before = button.GetComponent<SpriteRenderer>().sprite;
        button.after = Blank("push " + name);
        return button;
    }

    /// <summary>A panel or window whose buttons lie in one row at its own depth.</summary>
    internal static GameObject Window(string name, Transform parent, float y, float z, params (string name, float x)[] buttons)
    {
        // The window sits at the origin at depth z, and every button gets the same y and z, with
        // only its x given.
        GameObject window = Make(name, parent, 0, 0, z);
        foreach (var (button, x) in buttons)
        {
            Button(button, window.transform, x, y, z);
        }
        return window;
    }

    internal static Text Label(string name, Transform parent, bool shown = true)
    {
        // Labels sit at the origin. Passing shown as false only disables the Text, and the object
        // stays active.
        var text = Make(name, parent).AddComponent<Text>();
        text.enabled = shown;
        return text;
    }

    internal static AudioSource Audio(string name, Transform parent = null) => Make(name, parent).AddComponent<AudioSource>();

    /// <summary>Camera, GameManager and UI, in that order, so their Awake methods run first.</summary>
    internal static UIManager Begin()
    {
        GameObject eye = Make("Main Camera", null, 0, 0, -10);
        eye.tag = "MainCamera";
        eye.AddComponent<Camera>();
        Make("GameManager").AddComponent<GameManager>();
        return Make("UI").AddComponent<UIManager>();
    }

    internal static Turret AddTurret(bool mainScene, UIManager ui)
    {
        GameObject go = Make("터렛");
        go.AddComponent<Animator>();
        var turret = go.AddComponent<Turret>();
        turret.MainScene = mainScene;
        // 21 is the count of pattern names in the Main scene.
        turret.patternMax = 21;
        turret.메모리풀 = 100;
        turret.bgm = Audio("bgm");
        turret.clear = Audio("clear");
        turret.canvasScaler = Make("Canvas").AddComponent<CanvasScaler>();
        turret.uiManager = ui.gameObject;
        // Each public GameObject field named p followed by a digit, such as p20미니터렛, gets an
        // inactive template from Prefab. Other fields keep what was set above.
        foreach (FieldInfo field in typeof(Turret).GetFields())
        {
            if (field.FieldType == typeof(GameObject) && field.Name[0] == 'p' && char.IsDigit(field.Name[1]))
            {
                field.SetValue(turret, Prefab(field.Name));
            }
        }
        return turret;
    }

    static GameObject Prefab(string name)
    {
        GameObject go = Make(name);
        Look(go);
        go.AddComponent<Bullet>();
        // Only this template also gets an Animator.
        if (name == "p20미니터렛")
        {
            go.AddComponent<Animator>();
        }
        // Templates start inactive, so the raycast and the scene's active objects leave them out.
        return Hide(go);
    }
}
