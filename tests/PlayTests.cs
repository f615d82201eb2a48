// Tests of the Play scene: stages, patterns, bullets, lives, revive, report, controls and character, and the rules they rest on, run through the start.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Runs the Play scene, loaded directly or started from Main, and checks stages and pattern picks,
/// bullets, hearts, the revive offer, the report, each mode's control and the chosen character.
/// PlayTest gathers shared readers: the turret and player are looked up again on each use, hearts
/// are counted from the drawn children of life, Until polls in 0.05 s frames, and Saved passes -1
/// as the default. Many tests move the player aside first, and some raise Time.timeScale so many
/// stages fit into a bounded number of frames. Pattern p is checked under the key isCheckedPattern
/// p - 1.
/// </summary>
public abstract class PlayTest : StartTest
{
    /// <summary>
    /// Looked up on each use, so after a restart it gives the new turret.
    /// </summary>
    protected static Turret Turret => Get<Turret>("터렛");
    protected static GameObject Player => Find("Player");
    /// <summary>
    /// Sends Attacked straight to the player, a hit with no bullet.
    /// </summary>
    protected static void Hit() => Player.SendMessage("Attacked");

    /// <summary>Puts the player out of every bullet's reach (bullets go back to their pool 30 units from the turret).</summary>
    protected static void Aside() => Player.transform.position = new Vector3(0, -40, 0);

    protected static int Hearts()
    {
        Transform life = Find("life").transform;
        int lit = 0;
        for (int i = 0; i < life.childCount; i++)
        {
            // A heart that exists but is hidden is not counted.
            if (life.GetChild(i).GetComponent<SpriteRenderer>().enabled) lit++;
        }
        return lit;
    }

    /// <summary>Runs frames until done holds, for at most that many seconds.</summary>
    protected static bool Until(Func<bool> done, float seconds)
    {
        // seconds * 20 steps: Until(done, 25) runs at most 500; done is checked again after the
        // loop, so a condition met on the last step still passes.
        for (int i = 0; i < seconds * 20 && !done(); i++) Run("wait 0.05");
        return done();
    }

    /// <summary>Hits the player past each invincibility until the hearts are gone, then once more.</summary>
    protected static void LoseAllHearts()
    {
        // 1.1 s outlasts the invincibility after a hit, which AHitWhileInvincibleIsIgnored shows
        // is over within 1 s.
        for (int i = 0; i < 12 && Hearts() > 0; i++)
        {
            Hit();
            Run("wait 1.1");
        }
        // The extra hit lands once no heart is lit; the revive window is expected after it.
        Hit();
    }

    /// <summary>
    /// -1 tells an unset key from a saved 0.
    /// </summary>
    protected static int Saved(string key) => EncryptedPlayerPrefs.GetInt(key, -1);
}

public class StageTests : PlayTest
{
    [Fact]
    public void StageStartsAtLevel10CountsAndPaysAtItsEnd()
    {
        Load("Play");
        Aside();
        // At 2.4 s the turret is at level 10 with no pattern yet; by 2.6 s one of the first-launch
        // patterns 1 to 10 runs.
        Run("wait 2.4");
        Assert.Equal((10, 0), (Turret.level, Turret.pattern));
        Run("wait 0.2");
        Assert.InRange(Turret.pattern, 1, 10);
        Assert.Equal("Level 1\nStage 1", Shown("sLevel"));
        Run("wait 4");
        Assert.Equal("17%", Shown("percent"));

        // Levels rise by 10 per stage; reaching 20 plays the clear sound and names stage 2.
        Assert.True(Until(() => Turret.level == 20, 25));
        Assert.Contains("sound clear", Printed);
        Assert.Equal("Level 2\nStage 2", Shown("sLevel"));
        Run("wait 0.6");
        // A clean first stage pays 3 coins and a 5 bonus.
        Turret.SendMessage("OpenReport");
        Assert.Equal(("3", "5"), (Shown("coin"), Shown("bonus")));
    }

    [Fact]
    public void ReportShowsAndSavesTheRunAndPlaysAgain()
    {
        Load("Play");
        Aside();
        Assert.True(Until(() => Turret.level == 20, 30));
        Run("wait 10");
        LoseAllHearts();
        Run("tap Resurrect/싫어요");

        Assert.True(Find("Report").activeSelf);
        // Coins for the partial third stage fall between 4 and 8; the timer shows minutes and
        // padded stimer seconds.
        int coin = int.Parse(Shown("coin")), seconds = int.Parse(Shown("stimer"));
        Assert.InRange(coin, 4, 8);
        Assert.Equal("5", Shown("bonus"));
        Assert.Equal("2 | 2", Shown("stage"));
        Assert.Equal($"0 : {seconds:00}", Shown("timer"));
        Assert.Equal((seconds, seconds, 2, 1), (Saved("BestTimer"), Saved("TotalTimer"), Saved("BestStage"), Saved("TotalPerfect")));
        // Stored coins include the 5 bonus, times 17645.
        Assert.Equal((coin + 5, coin + 5), (Saved("Coin") / 17645, Saved("TotalCoin") / 17645));
        Assert.Equal(Saved("Coin"), Saved("BestCoin"));
        Assert.Contains("achievement ACHIEVEMENT_STAGE_2 100", Printed);
        Assert.DoesNotContain("ACHIEVEMENT_STAGE_3", Printed);

        Turret old = Turret;
        // Restarting from the report counts a play, which the direct Load did not.
        Run("tap Report/Start", "wait 2.1");
        Assert.Equal(1, Saved("PlayCount"));
        Assert.NotSame(old, Turret);
        Assert.Equal(10, Turret.level);
    }

    [Fact]
    public void PicksSkipUncheckedAndTheLastEightAndHeartsComeEvery20Levels()
    {
        // Nine checked patterns (19 left out: it waits for level 40): the tenth pick can only be the first again.
        int[] chosen = { 2, 4, 6, 8, 11, 13, 15, 17, 21 };
        // The test expects every pick among chosen, so with isPurchasedPattern0 set no
        // first-launch checks are added.
        Save("isPurchasedPattern0", 1);
        foreach (int p in chosen) Save("isCheckedPattern" + (p - 1), 1);
        Load("Play");
        Aside();
        Time.timeScale = 10; // ten stages in fewer frames
        var stages = new SortedDictionary<int, (int pattern, int hearts)>();
        // Each level keeps its last sampled pattern and heart count.
        for (int i = 0; i < 2000 && Turret.level < 100; i++)
        {
            Run("wait 0.05");
            if (Turret.level > 0) stages[Turret.level] = (Turret.pattern, Hearts());
        }
        Run("wait 0.2");
        // Level 100's heart count is a placeholder kept out of the check below.
        stages[100] = (Turret.pattern, 0);

        int[] picks = stages.Values.Select(s => s.pattern).ToArray();
        Assert.Equal(10, picks.Length);
        for (int i = 0; i < picks.Length; i++)
        {
            Assert.Contains(picks[i], chosen);
            // The window is up to eight picks before i: for i = 9, Skip(1).Take(8) is picks 1 to
            // 8, so pick 9 may repeat pick 0.
            Assert.DoesNotContain(picks[i], picks.Skip(Math.Max(0, i - 8)).Take(Math.Min(i, 8)));
        }
        // Five hearts at level 10, one more at each of 20, 40, 60 and 80.
        Assert.Equal(new[] { 5, 6, 6, 7, 7, 8, 8, 9, 9 }, stages.Where(s => s.Key < 100).Select(s => s.Value.hearts));
    }

    [Fact]
    public async Task WithThreePatternsOnEachPickAvoidsTheLastTwo()
    {
        int[] chosen = { 3, 5, 7 };
        Save("isPurchasedPattern0", 1);
        foreach (int p in chosen) Save("isCheckedPattern" + (p - 1), 1);
        Load("Play");
        Aside();
        Time.timeScale = 10;
        int[] picks = new int[6];
        // A pick that never ends would stop the frames, so they run on another thread with a time limit.
        Task frames = Task.Run(() =>
        {
            for (int i = 0; i < 2000 && Turret.level <= 60; i++)
            {
                Run("wait 0.05");
                // Levels 10 to 60 map to slots 0 to 5.
                if (Turret.level > 0 && Turret.level <= 60) picks[Turret.level / 10 - 1] = Turret.pattern;
            }
        });
        // The frames must finish within 30 s; awaiting them then rethrows any failure inside.
        Assert.True(await Task.WhenAny(frames, Task.Delay(30000)) == frames, "a pick never ended");
        await frames;
        for (int i = 0; i < picks.Length; i++)
        {
            Assert.Contains(picks[i], chosen);
            // For i = 5 the window is picks 3 and 4.
            Assert.DoesNotContain(picks[i], picks.Skip(Math.Max(0, i - 2)).Take(Math.Min(i, 2)));
        }
    }

    [Fact]
    public void AStageWithAHitEarnsNoPerfectBonus()
    {
        Load("Play");
        Aside();
        Run("wait 3");
        // A hit three seconds in spoils stage 1's bonus but keeps its 3 coins.
        Hit();
        Assert.True(Until(() => Turret.level == 20, 25));
        Run("wait 0.6");
        Turret.SendMessage("OpenReport");
        Assert.Equal(("3", "0"), (Shown("coin"), Shown("bonus")));
    }

    [Fact]
    public void APartialStagePaysNothingAtLevel10()
    {
        Load("Play");
        Aside();
        Run("wait 15");
        Turret.SendMessage("OpenReport");
        // At 15 s stage 1 is unfinished, so the report pays 0.
        Assert.Equal(("0", "1 | 1"), (Shown("coin"), Shown("stage")));
    }
}

public class BulletTests : PlayTest
{
    public static TheoryData<int> Patterns() { var d = new TheoryData<int>(); for (int i = 1; i <= 21; i++) d.Add(i); return d; }

    static void Force(int pattern)
    {
        Load("Play");
        Turret.debug = true;
        Turret.pattern = pattern;
        Turret.level = 10;
    }

    [Theory, MemberData(nameof(Patterns))]
    public void EachPatternFiresWithoutErrors(int n)
    {
        Force(n);
        Run("wait 2");
        // Takes fields named p + n then a non-digit, checked at index 1 + digits of n: for n = 1,
        // p12... is skipped.
        string[] prefabs = typeof(Turret).GetFields()
            .Where(f => f.FieldType == typeof(GameObject) && f.Name.StartsWith("p" + n) && !char.IsDigit(f.Name[1 + n.ToString().Length]))
            .Select(f => f.Name).ToArray();
        Assert.NotEmpty(prefabs);
        Assert.Contains(prefabs, p => GameObject.Find(p + "(Clone)") != null);
        Assert.Equal("", Errors);
    }

    /// <summary>Runs frames while the object stays active, at most that many, and gives its last position.</summary>
    static Vector3 LastSeen(GameObject go, int frames)
    {
        // Position is taken before each frame, so the result is where the object was on its last
        // active frame.
        Vector3 at = go.transform.position;
        for (int i = 0; i < frames && go.activeSelf; i++)
        {
            at = go.transform.position;
            Run("wait 0.0167");
        }
        return at;
    }

    [Fact]
    public void ABulletMovesLeavesTheScreenIntoItsPoolAndHitsThePlayer()
    {
        Force(2);
        Aside();
        Run("wait 0.5");
        GameObject bullet = GameObject.Find("p2삼각자(Clone)");
        Vector3 start = bullet.transform.position, at = LastSeen(bullet, 600);
        Assert.False(bullet.activeSelf);
        // It was pooled after leaving |x| > 14 or |y| > 7.5 and travelling over 8 units.
        Assert.True(Mathf.Abs(at.x) > 14 || Mathf.Abs(at.y) > 7.5f, "left at " + at);
        Assert.True(Vector3.Distance(start, at) > 8);

        // GameObject.Find returns only active objects, so this is another live bullet.
        bullet = GameObject.Find("p2삼각자(Clone)");
        at = bullet.transform.position;
        Run("wait 0.0167");
        Vector3 step = bullet.transform.position - at;
        // The player is put one unit ahead along the bullet's last step; the hit pools it and
        // takes one of five hearts.
        Player.transform.position = bullet.transform.position + step * (1 / step.magnitude);
        LastSeen(bullet, 60);
        Assert.False(bullet.activeSelf);
        Assert.Equal(4, Hearts());
    }

    [Fact]
    public void AHitWhileInvincibleIsIgnored()
    {
        Force(2);
        Aside();
        Run("wait 0.5");
        Hit();
        // The second Hit falls inside the first one's invincibility and is ignored.
        Hit();
        GameObject bullet = GameObject.Find("p2삼각자(Clone)");
        Player.transform.position = bullet.transform.position;
        Run("wait 0.0167");
        // A bullet touching the invincible player is still pooled, but hearts stay 4.
        Assert.False(bullet.activeSelf);
        Assert.Equal(4, Hearts());
        Aside();
        Run("wait 1");
        Hit();
        Assert.Equal(3, Hearts());
    }
}

public class LifeTests : PlayTest
{
    [Fact]
    public void AHitTakesAHeartSpinsAndFadesTheShieldAndVibrates()
    {
        Load("Play");
        Hit();
        Assert.Equal(4, Hearts());
        Assert.Contains("vibrate", Printed);
        var shield = Get<SpriteRenderer>("Shield");
        Run("wait 0.5");
        Assert.True(shield.enabled);
        Assert.InRange(shield.color.a, 0.3f, 0.7f);
        // Half a second in, the shield is half faded and turned; by 1.1 s it is hidden.
        Assert.NotEqual(0f, shield.transform.eulerAngles.z);
        Run("wait 0.6");
        Assert.False(shield.enabled);

        // Touching the turret costs a heart once invincibility is over.
        Player.transform.position = Turret.transform.position;
        Run("wait 0.0167");
        Assert.Equal(3, Hearts());
    }

    // PlusMax at levels 20..100 without a hit gives ten hearts.
    [Fact]
    public void TheFifthAddedHeartLightsTheTenthHeart()
    {
        Load("Play");
        Aside();
        for (int i = 0; i < 5; i++)
        {
            // 2.5 s between calls; after the fifth the flying heart renderer must be hidden.
            Player.SendMessage("PlusMax");
            Run("wait 2.5");
        }
        Assert.Equal(10, Hearts());
        Assert.False(Get<SpriteRenderer>("heart").enabled);
        Assert.Equal("", Errors);
    }

    [Theory]
    [InlineData(false, 3)]
    [InlineData(true, 2)]
    public void OutOfHeartsAnAdRevivesOnceWithThreeHearts(bool hitWhileTheFirstHeartFlies, int hearts)
    {
        Load("Play");
        Aside();
        LoseAllHearts();
        Assert.True(Find("Resurrect").activeSelf);
        // Time stops while the window shows: stimer holds over a second.
        Assert.Equal(0f, Time.timeScale);
        string clock = Shown("stimer");
        Run("wait 1");
        Assert.Equal(clock, Shown("stimer"));

        Run("tap 광고 말풍선");
        Assert.Contains("ad rewardedVideo", Printed);
        // The ad saves ADResurrect 1 and closes the window.
        Assert.Equal(1, Saved("ADResurrect"));
        Assert.False(Find("Resurrect").activeSelf);
        if (hitWhileTheFirstHeartFlies)
        {
            // At 1.1 s the first revive heart is still flying; a hit then leaves 2 hearts instead
            // of 3.
            Run("wait 1.1");
            Assert.True(Get<SpriteRenderer>("heart").enabled);
            Hit();
        }
        Run("wait 6.5");
        Assert.Equal(hearts, Hearts());
        Assert.Equal("", Errors);
        Assert.NotEqual(clock, Shown("stimer"));

        // The revive is offered once: running out again goes straight to the report.
        LoseAllHearts();
        Assert.True(Find("Report").activeSelf);
        Assert.False(Find("Resurrect").activeSelf);
    }

    [Fact]
    public void DecliningTheReviveOpensTheReportAndEscapeGoesToMain()
    {
        Load("Play");
        Aside();
        LoseAllHearts();
        Run("tap Resurrect/싫어요");
        Assert.True(Find("Report").activeSelf);
        Assert.False(Find("Resurrect").activeSelf);
        Run("key escape");
        Assert.Equal("Main", Application.loadedLevelName);
    }
}

public class ControlTests : PlayTest
{
    /// <summary>
    /// Indexed by LRW mode; modes 0 and 1 both use DPad.
    /// </summary>
    static readonly string[] Controls = { "DPad", "DPad", "DPadWarp", "TouchDrag", "RelativeDrag", "TiltMover" };

    /// <summary>
    /// Each mode's steps must leave the player right of x 0.2, at y -5 and turned to 90 degrees.
    /// </summary>
    public static TheoryData<int, string[]> Moves() => new TheoryData<int, string[]>
    {
        { 0, new[] { "touch -10 -5", "drag -9 -5", "wait 0.5", "release" } },
        { 1, new[] { "touch 10 -5", "drag 11 -5", "wait 0.5", "release" } },
        { 2, new[] { "touch 5 0", "drag 6 0", "wait 0.5", "release" } },
        { 3, new[] { "touch 5 -5", "wait 0.5", "release" } },
        { 4, new[] { "touch 0 0", "drag 1 0", "release" } },
        { 5, new[] { "tilt 0.5 -0.3", "wait 0.5" } },
    };

    [Theory, MemberData(nameof(Moves))]
    public void EachModeHasItsOwnControlThatMovesAndTurnsThePlayer(int mode, string[] moves)
    {
        Save("LRW", mode);
        Load("Play");
        // Only the mode's control is active; for modes 0 and 1 both DPad entries expect true.
        Assert.Equal(Controls.Select(c => c == Controls[mode]), Controls.Select(c => Find(c).activeSelf));
        Run(moves);
        Assert.True(Player.transform.position.x > 0.2f, "x " + Player.transform.position.x);
        Assert.Equal(-5, Player.transform.position.y, 1);
        Assert.Equal(90, Player.transform.eulerAngles.z, 1);
        // Tilt mode is not held to zero velocity.
        if (mode < 5) Assert.Equal(Vector2.zero, Player.GetComponent<Rigidbody2D>().velocity);
    }

    [Theory]
    [InlineData("Follow", 3, typeof(TouchDrag))]
    [InlineData("Relat", 4, typeof(RelativeDrag))]
    [InlineData("Tilt", 5, typeof(TiltMover))]
    public void TheSensitivitySetInTheOptionsIsTheOneTheControlUses(string button, int mode, Type control)
    {
        Load("Main");
        // Two up taps take the mode's sensitivity from 2 to 2.2 before Start.
        Run("tap Option", "tap " + button, "tap Option_S_U", "tap Option_S_U", "tap OptionOff", "tap Start");
        Assert.Equal(mode, Saved("LRW"));
        float saved = EncryptedPlayerPrefs.GetFloat("LRWSensitive" + mode);
        Assert.Equal(2.2f, saved, 3);
        // Reads the field from the first MonoBehaviour on the control's object.
        object script = Find(control.Name).GetComponent<MonoBehaviour>();
        Assert.Equal(saved, (float)control.GetField("speedMagnification").GetValue(script));
    }

    [Fact]
    public void AnUnlinkedRelativeDragFindsThePlayer()
    {
        Save("LRW", 4);
        Load("Play");
        // The linked RelativeDrag is switched off and a fresh one with no links added.
        Find("RelativeDrag").SetActive(false);
        new GameObject("Unlinked").AddComponent<RelativeDrag>();
        Run("touch 0 0", "drag 1 0", "release");
        Assert.True(Player.transform.position.x > 0.2f, "x " + Player.transform.position.x);
    }

    [Fact]
    public void TheChosenCharacterLooksSoundsAndFollows()
    {
        Save("isSelectedCharacter", 2);
        Load("Play");
        Assert.Equal("Robot", Get<SpriteRenderer>("Character").sprite.name);
        Assert.Equal("Robot", Get<AudioSource>("Character").clip.name);
        Assert.Contains("sound Character", Printed);
        Player.transform.position = new Vector3(3, 2, 0);
        Run("wait 0.0167");
        // After one frame the Character object sits on the player's position.
        Assert.Equal(new Vector3(3, 2, 0), Find("Character").transform.position);
    }
}
