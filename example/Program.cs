// The start: builds the two scenes, loads Main and runs frames from commands read on standard input.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

Scenes.Register();
Host.LoadScene("Main");
string line;
// The loop ends at the end of input or once Application.Quit sets Host.quit. Each input line is
// one command.
while (!Host.quit && (line = Console.ReadLine()) != null)
{
    Commands.Execute(line);
}

public static class Commands
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Execute(string line)
    {
        // Splits at the first space only, so a name with spaces stays whole: "tap 구매버튼 1" gives
        // the command tap and the argument 구매버튼 1.
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        float[] v;
        switch (words[0])
        {
            // A blank line does nothing.
            case "":
                break;
            case "tap":
                Tap(arg);
                break;
            case "touch":
            // touch and drag do the same thing: the press is set and one frame runs without a
            // release, so later drag lines run with it still held until a release line.
            case "drag":
                if (Numbers(arg, 2, out v))
                {
                    Host.Touch(new Vector2(v[0], v[1]));
                    Host.Frame();
                }
                break;
            case "release":
                Host.Release();
                Host.Frame();
                break;
            // escape is the only key. key with any other argument falls through to the unknown
            // command message.
            case "key" when arg == "escape":
                Host.PressKey(KeyCode.Escape);
                Host.Frame();
                break;
            case "tilt":
                if (Numbers(arg, 2, out v))
                {
                    // tilt only sets the acceleration. No frame runs until a later command.
                    Input.acceleration = new Vector3(v[0], v[1], 0);
                }
                break;
            case "wait":
                if (Numbers(arg, 1, out v))
                {
                    Host.Wait(v[0]);
                }
                break;
            case "show":
                Show(arg);
                break;
            case "prefs":
                // Values print with the invariant culture, so a float prints with a dot whatever
                // the local culture.
                foreach (var pair in Host.Prefs())
                {
                    Console.WriteLine(pair.Key + "=" + Convert.ToString(pair.Value, Inv));
                }
                break;
            default:
                Console.WriteLine("unknown command: " + line.Trim());
                break;
        }
    }

    static bool Numbers(string arg, int count, out float[] v)
    {
        // Exactly count numbers are required: "touch 3" prints expected 2 number(s): 3 and returns
        // false. Parsing stops at the first bad number, and v holds zeros from there on.
        string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        v = new float[count];
        bool ok = parts.Length == count;
        for (int i = 0; ok && i < count; i++)
        {
            // The invariant culture makes 1.5 parse the same in every locale.
            ok = float.TryParse(parts[i], NumberStyles.Float, Inv, out v[i]);
        }
        if (!ok)
        {
            Console.WriteLine("expected " + count + " number(s): " + arg);
        }
        return ok;
    }

    static GameObject Named(string name)
    {
        GameObject go = Host.Find(name);
        if (go == null)
        {
            Console.WriteLine("no object " + name);
        }
        return go;
    }

    static void Tap(string name)
    {
        GameObject go = Named(name);
        if (go == null)
        {
            return;
        }
        // The touch lands at the object's world x and y, and the press and the release each get a
        // frame of their own.
        Vector3 p = go.transform.position;
        Host.Touch(new Vector2(p.x, p.y));
        Host.Frame();
        Host.Release();
        Host.Frame();
    }

    static void Show(string name)
    {
        GameObject go = Named(name);
        if (go == null)
        {
            return;
        }
        Transform t = go.transform;
        var s = new StringBuilder();
        // The 0.## format gives at most two decimals, so 1.234 prints 1.23 and 2 prints 2. rot is
        // only the z Euler angle, and scale only the x scale.
        s.Append(FormattableString.Invariant(
            $"{go.name} active={go.activeSelf} pos=({t.position.x:0.##}, {t.position.y:0.##}, {t.position.z:0.##}) rot={t.eulerAngles.z:0.#} scale={t.localScale.x:0.##}"));
        if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sr)
        {
            s.Append(FormattableString.Invariant($" sprite={sr.sprite?.name}{Off(sr.enabled)} alpha={sr.color.a:0.##}"));
        }
        if (go.GetComponent<Text>() is Text text)
        {
            // Line breaks in the text are written as a backslash and n, so each object stays on
            // one output line.
            s.Append(" text=\"" + text.text.Replace("\n", "\\n") + "\"" + Off(text.enabled));
            s.Append(FormattableString.Invariant($" alpha={text.color.a:0.##}"));
        }
        if (go.GetComponent<AudioSource>() is AudioSource audio)
        {
            s.Append(FormattableString.Invariant($" sound={(audio.enabled ? "on" : "off")} volume={audio.volume:0.##} clip={audio.clip?.name}"));
        }
        if (go.GetComponent<Rigidbody2D>() is Rigidbody2D body)
        {
            s.Append(FormattableString.Invariant($" velocity=({body.velocity.x:0.##}, {body.velocity.y:0.##})"));
        }
        Console.WriteLine(s);
    }

    /// <summary>
    /// Gives (off) for a disabled renderer or text, and nothing when it is enabled.
    /// </summary>
    static string Off(bool enabled) => enabled ? "" : "(off)";
}
