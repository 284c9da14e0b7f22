/*
 * Drives the game through Host and Engine and checks the texts, flags, animation names and
 * counters the scene's objects show afterwards. Each test opens a level with Host.Open, which
 * empties Engine.Scene and builds it anew. It then moves time in 0.125 s frames with Host.Frame
 * and Host.Wait, and makes moves through Host.Strike, Host.GetThrough or direct calls on
 * Host.Fight. Host, Engine, UnityEngine.Random and the singletons are static and outlive each
 * test, so the constructor reseeds and resets what the tests read, and the tests run one at a
 * time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game, run through the example's scenes and moves.</summary>
public class GameTests
{
    /// <summary>
    /// The same static instance serves every test, so its fields carry over unless the constructor
    /// zeroes them.
    /// </summary>
    static GoogleAdmob Admob { get { return MonoBehaviourSingleton<GoogleAdmob>.instance; } }

    public GameTests()
    {
        // A fixed seed makes every draw through UnityEngine.Random the same on each run.
        UnityEngine.Random.InitState(7);
        // Reset because StartUpLoaderLoadsTset sets IPhonePlayer.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Admob.requests = 0;
        Admob.bannerShown = false;
    }

    /// <summary>Main with the countdown over and the first pair of enemies jumping.</summary>
    static void Play()
    {
        Host.Open("Main");
        Host.Fight.GameStart();
        // 3.5 s is 28 frames after GameStart.
        Host.Wait(3.5f);
    }

    static GameObject Hit(int side)
    {
        // Strikes high when the oldest enemy's State is Upper and low otherwise; it throws
        // NullReferenceException when that side has no jumping enemy.
        return Host.Strike(side, Host.Oldest(side).GetComponent<SC_Enemy>().State == "Upper");
    }

    static void Move(char move, int side)
    {
        // 'k' kills with a matching strike, and any other char lets the enemy through.
        if (move == 'k') Hit(side); else Host.GetThrough(side);
    }

    static string DebugText()
    {
        // A frame runs first, so whatever the scene's scripts write during a frame is in the text
        // read.
        Host.Frame();
        return Host.Fight.DebugObject.GetComponent<Text>().text;
    }

    static bool Plays(GameObject go, string animation)
    {
        return go.GetComponent<Animation>().IsPlaying(animation);
    }

    [Theory]
    [InlineData(RuntimePlatform.LinuxPlayer, 0)]
    [InlineData(RuntimePlatform.IPhonePlayer, 3)]
    public void StartUpLoaderLoadsTset(RuntimePlatform platform, float wait)
    {
        Application.platform = platform;
        Host.Open("Loading");
        // Linux waits 0 s and iPhone 3 s (24 frames); either way the level is expected to stay
        // Loading and to become tset on the very next frame.
        Host.Wait(wait);
        Assert.Equal("Loading", Application.loadedLevelName);
        Host.Frame();
        Assert.Equal("tset", Application.loadedLevelName);
    }

    [Fact]
    public void LoadingScreenWaitsOnTheBannerThenLoadsMain()
    {
        Host.Open("tset");
        Host.Frame();
        var loading = GameObject.Find("GameLoading").GetComponent<GameLoading>();
        Assert.True(loading.bannerSystem.activeSelf && loading.canvas.activeSelf && loading.UI_mainLoading.activeSelf);
        // 4.5 s is 36 frames; then 8 more frames hide the banner and 4 more load Main, 49 frames
        // after Open.
        Host.Wait(4.5f);
        Assert.Equal(1, loading.bannerSystem.GetComponent<BannerSystem>().shows);
        Assert.True(loading.bannerSystem.activeSelf);
        Host.Wait(1);
        Assert.False(loading.bannerSystem.activeSelf);
        Assert.True(loading.UI_mainLoading.activeSelf);
        Assert.Equal("tset", Application.loadedLevelName);
        Host.Wait(0.5f);
        Assert.False(loading.UI_mainLoading.activeSelf);
        Assert.Equal("Main", Application.loadedLevelName);
    }

    [Fact]
    public void GameStartCountsDownThenPlays()
    {
        Host.Open("Main");
        Host.Fight.GameStart();
        Assert.True(Host.UI.InGameUI.activeSelf);
        Assert.Equal(1, Admob.requests);
        Assert.False(Admob.bannerShown);
        // Each count is expected for 8 frames, holding through 7 (0.875 s) and changing on the
        // 8th, so the countdown takes 24 frames and the first pair comes on frame 25.
        foreach (var count in new[] { "3", "2", "1" })
        {
            Assert.Equal(count, Host.UI.CountText.text);
            Host.Wait(0.875f);
            Assert.Equal(count, Host.UI.CountText.text);
            Host.Frame();
        }
        Assert.False(Host.UI.CountText.gameObject.activeSelf);
        Assert.Equal(0, Host.Fight.CreateCount);
        Host.Frame();
        Assert.Equal(1, Host.Fight.CreateCount);
    }

    [Fact]
    public void EnemiesComeInPairsOnTheTimeTable()
    {
        Play();
        foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemy1").Concat(GameObject.FindGameObjectsWithTag("Enemy2")))
        {
            var state = enemy.GetComponent<SC_Enemy>().State;
            Assert.Contains(state, new[] { "Upper", "Lower" });
            Assert.True(Host.Jumping(enemy));
            Assert.NotNull(enemy.GetComponent<SC_Enemy>().GameManager);
        }
        Assert.Single(GameObject.FindGameObjectsWithTag("Enemy1"));
        Assert.Single(GameObject.FindGameObjectsWithTag("Enemy2"));
        // Ticks 3, 2.5, 2 and 1.5 s apart, then 1.5 again past the table's end.
        Host.Wait(2.625f);
        // Counting frames from GameStart: Play ends at 28, and the 21 frames of 2.625 s reach 49
        // with no new pair, so the second pair comes at 50, 25 frames after the first.
        Assert.Equal(1, Host.Fight.CreateCount);
        Host.Frame();
        Assert.Equal(2, Host.Fight.CreateCount);
        // From 50, 63 frames reach 113 and pair 6 comes at 114: 64 frames, or 8 s, which fits 2.5
        // + 2 + 1.5 + 1.5 s with one extra frame per gap, as the first gap is 3 s plus one frame.
        Host.Wait(7.875f);
        Assert.Equal(5, Host.Fight.CreateCount);
        Host.Frame();
        Assert.Equal(6, Host.Fight.CreateCount);
    }

    [Theory]
    [InlineData("Upper")]
    [InlineData("Lower")]
    public void StrikeAtTheEnemysHeightKillsIt(string state)
    {
        Play();
        Host.Oldest(1).SendMessage("Jump" + state);
        var enemy = Hit(1);
        Assert.True(Plays(enemy, "Enemy_Die_" + state + "_01"));
        Assert.True(enemy.GetComponent<AudioSource>().isPlaying);
        // Single works because the Effect prefab is out of the scene, so only a copy carries that
        // name there.
        var effect = Engine.Scene.Single(g => g.name == "Effect");
        var player = Host.Fight.Ninja1.GetComponent<SC_Player>();
        // A Lower kill is expected at the hand and an Upper kill at the foot.
        Assert.Equal((state == "Lower" ? player.hand : player.foot).transform.position, effect.transform.position);
        Assert.True(Plays(effect, "Pow_01") || Plays(effect, "Pow_02"));
        Assert.True(player.AttackEnable);
        // Letting Enemy2 through completes the pair that Ninja1 won.
        Host.GetThrough(2);
        Assert.Equal(" BluWin", DebugText());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OnlyAnAttackAtTheEnemysHeightKillsAndOnlyOnce(bool upper)
    {
        Play();
        var enemy = Host.Oldest(1);
        enemy.SendMessage(upper ? "JumpUpper" : "JumpLower");
        var collider = GameObject.Find("Ninja1Collider").GetComponent<Collider2D>();
        // This contact comes before any attack starts.
        enemy.SendMessage("OnTriggerEnter2D", collider);
        // A strike at the other height, with its own contact inside it, is expected to leave
        // OverlapCheck unset.
        Host.Strike(1, !upper);
        Assert.False(enemy.GetComponent<SC_Enemy>().OverlapCheck);
        Host.Fight.Ninja1.SendMessage(upper ? "AttackUpperStart" : "AttackLowerStart");
        enemy.SendMessage("OnTriggerEnter2D", collider);
        enemy.SendMessage("OnTriggerEnter2D", collider);
        // Two contacts during one matching attack are expected to make just one Effect copy.
        Assert.Single(Engine.Scene.Where(g => g.name == "Effect"));
    }

    [Theory]
    [InlineData('p', 'p', " Draw", "0", "0", "0")]
    [InlineData('k', 'p', " BluWin", "1", "0", "0")]
    [InlineData('p', 'k', " RedWin", "0", "1", "0")]
    [InlineData('k', 'k', " BothWin", "0", "0", "1")]
    public void PairResolvesOnceBothSidesReport(char move1, char move2, string debug, string score1, string score2, string level)
    {
        Play();
        Move(move1, 1);
        // One side's result alone resolves nothing, so the debug text is still null.
        Assert.Null(DebugText());
        Move(move2, 2);
        Assert.Equal(debug, DebugText());
        Assert.Equal(score1, Host.UI.ScoreNinja1Text.text);
        Assert.Equal(score2, Host.UI.ScoreNinja2Text.text);
        // Only a pair that both sides win raises the level, and then neither score changes.
        Assert.Equal(level, Host.UI.LevelText.text);
        Assert.Equal(debug == " Draw", Host.UI.DrawMark.activeSelf);
        // A ninja is expected to play its die animation exactly when its enemy got through.
        Assert.Equal(move1 == 'p', Plays(Host.Fight.Ninja1, "Ninja_Die_01"));
        Assert.Equal(move2 == 'p', Plays(Host.Fight.Ninja2, "Ninja_Die_01"));
        if (level == "1")
            Assert.Equal(1, MonoBehaviourSingleton<GooglePlayGame>.instance.achievementScore);
    }

    [Fact]
    public void RoundPausesThenResets()
    {
        Play();
        var dying = Hit(1);
        Hit(2);
        // 5.75 s is 46 frames; the newest Enemy2 is kept to check that it stops jumping once the
        // second pair draws.
        Host.Wait(5.75f);
        var frozen = GameObject.FindGameObjectsWithTag("Enemy2").Last();
        Host.GetThrough(1);
        Host.GetThrough(2);
        Assert.Equal(1, MonoBehaviourSingleton<GooglePlayGame>.instance.boardScore);
        Assert.True(Plays(dying, "Enemy_Die_" + dying.GetComponent<SC_Enemy>().State + "_01"));
        Assert.False(Host.Jumping(frozen));
        // Results during the pause are dropped.
        Host.Fight.SetHitResult(1, "Ninja1", 1);
        frozen.SendMessage("EnemyDefeat");
        Assert.Equal(" Draw", DebugText());
        Assert.Equal("0", Host.UI.ScoreNinja1Text.text);
        // 1.75 s (14 frames) after the draw the mark is still up; the next frame resets the round:
        // no enemies, both ninjas standing and able to attack, the count back at 3, and the banner
        // shown with no new request.
        Host.Wait(1.75f);
        Assert.True(Host.UI.DrawMark.activeSelf);
        Host.Frame();
        Assert.False(Host.UI.DrawMark.activeSelf);
        Assert.DoesNotContain(Engine.Scene, g => g.tag == "Enemy1" || g.tag == "Enemy2");
        foreach (var ninja in new[] { Host.Fight.Ninja1, Host.Fight.Ninja2 })
        {
            Assert.True(Plays(ninja, "Ninja_Stand_Left"));
            Assert.Equal("Stand", ninja.GetComponent<SC_Player>().State);
            Assert.True(ninja.GetComponent<SC_Player>().AttackEnable);
        }
        Assert.Equal("3", Host.UI.CountText.text);
        Assert.True(Admob.bannerShown);
        Assert.Equal(1, Admob.requests);
    }

    [Fact]
    public void GameEndsWhenAScoreReachesEndCount()
    {
        Host.Open("Main");
        // Set after Open, because Open builds a new SC_GameManagerFight with EndCount 3.
        Host.Fight.EndCount = 2;
        Host.Fight.GameStart();
        Host.Wait(3.5f);
        Hit(1);
        Host.GetThrough(2);
        Host.Wait(5.5f);
        Hit(1);
        Host.GetThrough(2);
        Assert.Equal("2", Host.UI.ScoreNinja1Text.text);
        var pairs = Host.Fight.CreateCount;
        // Over 5 s (40 frames), no countdown shows and no pair is made after the score of 2.
        Host.Wait(5);
        Assert.False(Host.UI.CountText.gameObject.activeSelf);
        Assert.Equal(pairs, Host.Fight.CreateCount);
        Admob.bannerShown = false;
        // A new game is expected to show the banner again without a second request and to count
        // scores from 0.
        Host.Fight.GameStart();
        Assert.Equal(1, Admob.requests);
        Assert.True(Admob.bannerShown);
        Host.Wait(3.5f);
        Hit(1);
        Host.GetThrough(2);
        Assert.Equal("1", Host.UI.ScoreNinja1Text.text);
    }

    [Fact]
    public void EscapeShowsTheExitPopup()
    {
        Host.Open("Main");
        Host.Frame();
        Assert.False(Host.UI.ExitPopup.activeSelf);
        // The key is down for this frame only.
        Host.Frame(KeyCode.Escape);
        Assert.True(Host.UI.ExitPopup.activeSelf);
    }

    [Fact]
    public void DestroyLeavesTheListAndTheSceneDestroy2OnlyTheScene()
    {
        Play();
        var list = (List<GameObject>)typeof(SC_GameManagerFight).GetField("enemyList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Host.Fight);
        var enemy1 = Host.Oldest(1);
        var enemy2 = Host.Oldest(2);
        enemy1.SendMessage("Destroy");
        enemy2.SendMessage("Destroy2");
        Assert.DoesNotContain(enemy1, Engine.Scene);
        Assert.DoesNotContain(enemy2, Engine.Scene);
        // Destroy takes the enemy out of both the list and the scene, while Destroy2 leaves it
        // listed.
        Assert.Equal(new[] { enemy2 }, list);
    }

    [Theory]
    [InlineData("", "Enemy1 Enemy2", " Draw", "0", "0")]
    [InlineData("Ninja2", "Enemy1", " RedWin", "0", "1")]
    [InlineData("Ninja1", "Enemy2", " BluWin", "1", "0")]
    [InlineData("Ninja1 Ninja2", "None", " BothWin", "0", "0")]
    public void DefeatResolvesThePairByItsChecks(string scored, string defeated, string debug, string score1, string score2)
    {
        Host.Open("Main");
        // There is no Play here, so results go straight to AddScore and Defeat; RemoveEmptyEntries
        // makes the empty first row add no score, and "None" names neither enemy.
        foreach (var player in scored.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
            Host.Fight.AddScore(player);
        foreach (var enemy in defeated.Split(' '))
            Host.Fight.Defeat(1, enemy, 1);
        Assert.Equal(debug, DebugText());
        Assert.Equal(score1, Host.UI.ScoreNinja1Text.text);
        Assert.Equal(score2, Host.UI.ScoreNinja2Text.text);
    }

    [Fact]
    public void ResetScoreClearsBothScores()
    {
        Host.Open("Main");
        Host.Fight.AddScore("Ninja1");
        Host.Fight.Defeat(1, "Enemy2", 1);
        // The earlier win is cleared, so the next one reads 1 rather than 2.
        Host.Fight.ResetScore();
        Host.Fight.AddScore("Ninja1");
        Host.Fight.Defeat(2, "Enemy2", 1);
        Assert.Equal("1", Host.UI.ScoreNinja1Text.text);
    }
}
