// The start: does Unity's part for the game's scripts. It builds each scene when its level is loaded,
// runs frames, and in the "Main" scene turns typed moves into the button press, key presses,
// animation events and trigger contacts that Unity would send.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static, so the scene it builds, Fight and UI stay in place between calls; Fight and UI stay null
/// until a Main scene is built, and each rebuild of Main replaces them.
/// </summary>
public static class Host
{
    /// <summary>
    /// Seconds per Frame call; Wait runs whole frames, so 3.5 s is 28 frames and 0.1 s is one.
    /// </summary>
    public const float FrameTime = 0.125f;
    public static SC_GameManagerFight Fight;
    public static SC_UIManagerFight UI;
    /// <summary>
    /// Name of the level whose scene Load last built; when the loaded level's name differs from it,
    /// Load builds that level's scene.
    /// </summary>
    static string built;

    public static void Main()
    {
        Open("Loading");
        // Frames run until a script of the current scene loads Main, and each Frame builds any
        // level loaded meanwhile; if Main is never loaded, this loop does not end.
        while (Application.loadedLevelName != "Main")
            Frame();
        Console.WriteLine("enemies in brackets are killed, through or frozen");
        Console.WriteLine("moves: start | u1 l1 u2 l2 (strike high/low) | p1 p2 (enemy gets through) | esc | seconds to wait | quit");
        string line;
        // ReadLine gives null at the end of input, which ends the loop as quit does.
        while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
        {
            // Only esc sets a key; every accepted move, start and waits included, is followed by
            // one frame and the status line.
            var key = KeyCode.None;
            if (line == "start") Fight.GameStart();
            else if (line == "esc") key = KeyCode.Escape;
            else if (line.Length == 2 && "ulp".Contains(line[0]) && "12".Contains(line[1]))
            {
                // '1' or '2' minus '0' gives side 1 or 2.
                int side = line[1] - '0';
                // p lets the side's oldest jumping enemy through; u or l strikes high or low, and
                // the enemy struck is destroyed only if its OverlapCheck is set after the strike;
                // with no jumping enemy, Strike gives null, the pattern fails and nothing is
                // destroyed.
                if (line[0] == 'p') GetThrough(side);
                else if (Strike(side, line[0] == 'u') is GameObject enemy && enemy.GetComponent<SC_Enemy>().OverlapCheck)
                    enemy.SendMessage("Destroy");
            }
            else if (float.TryParse(line, out float seconds)) Wait(seconds);
            else { Console.WriteLine("unknown move: " + line); continue; }
            // The continue of an unknown line skips this, so such a line advances nothing.
            Frame(key);
            Console.WriteLine(Status());
        }
    }

    /// <summary>Loads a level and builds its scene, as at the game's start.</summary>
    public static void Open(string level)
    {
        // Cleared so that reopening the level that is already loaded still builds it: LoadLevel
        // empties the scene, and with built unchanged, Load would leave it empty.
        built = null;
        Application.LoadLevel(level);
        Load();
    }

    public static void Frame(KeyCode key = KeyCode.None)
    {
        // The key is down for this one step only, since Step resets it.
        Engine.Step(FrameTime, key);
        // Builds the scene of a level that a script loaded during the step, before the next frame
        // runs.
        Load();
    }

    public static void Wait(float seconds)
    {
        // 0.125 adds up without rounding error, so the count is exact: Wait(0.875) runs 7 frames,
        // and zero or negative seconds run none.
        for (float t = 0; t < seconds; t += FrameTime)
            Frame();
    }

    static void Load()
    {
        // Returns while the level is unchanged, so each load of a level builds its scene once.
        if (Application.loadedLevelName == built)
            return;
        built = Application.loadedLevelName;
        Console.WriteLine("level loaded: " + built);
        // Any level name other than these three gets no objects.
        if (built == "Loading")
            new GameObject("LoadingDummy").AddComponent<LoadingDummy>();
        else if (built == "tset")
        {
            var loading = new GameObject("GameLoading").AddComponent<GameLoading>();
            // Hidden objects get no Start or Update from Engine.Step, and GameObject.Find skips
            // them until they are set active.
            loading.bannerSystem = Hidden("BannerSystem");
            loading.bannerSystem.AddComponent<BannerSystem>();
            loading.canvas = Hidden("Canvas");
            loading.UI_mainLoading = Hidden("UI_mainLoading");
        }
        else if (built == "Main")
            BuildMain();
    }

    static void BuildMain()
    {
        Fight = new GameObject("GameManager").AddComponent<SC_GameManagerFight>();
        Fight.EndCount = 3;
        // ListEnemyTimeTable is non-public, so it is set by reflection; if the field is renamed,
        // GetField gives null and SetValue throws NullReferenceException.
        typeof(SC_GameManagerFight).GetField("ListEnemyTimeTable", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(Fight, new float[] { 3, 2.5f, 2, 1.5f });
        UI = new GameObject("UIManager").AddComponent<SC_UIManagerFight>();
        // These start hidden; Status reports DrawMark and ExitPopup only while they are active.
        UI.InGameUI = Hidden("InGameUI");
        UI.DrawMark = Hidden("DrawMark");
        UI.ExitPopup = Hidden("ExitPopup");
        UI.CountText = Label("Count", "");
        // Hidden at first, so Status shows the count as "-".
        UI.CountText.gameObject.SetActive(false);
        UI.ScoreNinja1Text = Label("ScoreNinja1", "0");
        UI.ScoreNinja2Text = Label("ScoreNinja2", "0");
        UI.LevelText = Label("Level", "0");
        Fight.UIManager = UI.gameObject;
        Fight.DebugObject = Label("DebugObject", "").gameObject;
        Fight.DebugObject.AddComponent<SC_Text>();
        // Ninja1 stands at x -2 and Ninja2 at x 2; each side's enemy point is 5 above its ninja.
        Fight.Ninja1 = Ninja(1, -2);
        Fight.Ninja2 = Ninja(2, 2);
        Fight.Ninja1EnemyPoint = Point("Ninja1EnemyPoint", -2, 5);
        Fight.Ninja2EnemyPoint = Point("Ninja2EnemyPoint", 2, 5);
        // One Effect prefab is kept out of the scene and shared by both enemy prefabs.
        var effect = Prefab("Effect", "Untagged");
        effect.AddComponent<Animation>();
        Fight.Enemy1 = Enemy("Enemy1", effect);
        Fight.Enemy2 = Enemy("Enemy2", effect);
    }

    static GameObject Hidden(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static Text Label(string name, string text)
    {
        var label = new GameObject(name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Point(string name, float x, float y)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Ninja(int side, float x)
    {
        var ninja = Point("Ninja" + side, x, 0);
        var player = ninja.AddComponent<SC_Player>();
        // Animation.Play here only records the name, so IsPlaying("Ninja_Stand_Left") holds until
        // another Play or a Stop.
        ninja.AddComponent<Animation>().Play("Ninja_Stand_Left");
        ninja.AddComponent<AudioSource>();
        // The hand is 1 above the ninja and the foot is at its height.
        player.hand = Point("Ninja" + side + "Hand", x, 1);
        player.foot = Point("Ninja" + side + "Foot", x, 0);
        // Strike finds this object by the name Ninja plus side plus Collider and passes its
        // Collider2D to the enemy; its tag names the side.
        var collider = Point("Ninja" + side + "Collider", x, 0);
        collider.tag = "Ninja" + side;
        collider.AddComponent<Collider2D>();
        collider.AddComponent<SC_ColliderCheck>().Target = ninja;
        return ninja;
    }

    /// <summary>A prefab: an object kept out of the scene, so it never runs itself.</summary>
    static GameObject Prefab(string name, string tag)
    {
        var go = new GameObject(name) { tag = tag };
        // The GameObject constructor adds every object to the scene, so the prefab is taken out at
        // once; Step then runs none of its scripts, and Find, FindGameObjectsWithTag and Oldest
        // see only copies made from it.
        Engine.Scene.Remove(go);
        return go;
    }

    static GameObject Enemy(string tag, GameObject effect)
    {
        // Tagged with its own name, so its copies are found by the tag Enemy1 or Enemy2.
        var go = Prefab(tag, tag);
        var enemy = go.AddComponent<SC_Enemy>();
        enemy.effect = effect;
        enemy.Ahh = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
        go.AddComponent<Animation>();
        go.AddComponent<AudioSource>();
        go.AddComponent<Collider2D>();
        go.AddComponent<SC_ColliderCheck>().Target = go;
        return go;
    }

    /// <summary>The side's oldest enemy still in its jump: not killed, not through.</summary>
    public static GameObject Oldest(int side)
    {
        // FindGameObjectsWithTag keeps the scene's order of addition, so the first match is the
        // earliest copy still there; enemies that are not jumping are passed over, and with none
        // jumping the result is null.
        return GameObject.FindGameObjectsWithTag("Enemy" + side).FirstOrDefault(Jumping);
    }

    public static bool Jumping(GameObject enemy)
    {
        // State Upper gives the name Enemy_Attack_Upper_01.
        return enemy.GetComponent<Animation>().IsPlaying("Enemy_Attack_" + enemy.GetComponent<SC_Enemy>().State + "_01");
    }

    /// <summary>The ninja's attack animation: its start event, a trigger contact with the side's oldest enemy, its end event.</summary>
    public static GameObject Strike(int side, bool upper)
    {
        var ninja = GameObject.Find("Ninja" + side);
        var attack = upper ? "AttackUpper" : "AttackLower";
        var enemy = Oldest(side);
        // The start event, the contact and the end event are sent in this order, so the contact
        // falls inside the attack; with no enemy, only the two events are sent.
        ninja.SendMessage(attack + "Start");
        enemy?.SendMessage("OnTriggerEnter2D", GameObject.Find("Ninja" + side + "Collider").GetComponent<Collider2D>());
        ninja.SendMessage(attack + "End");
        return enemy;
    }

    /// <summary>The oldest enemy's jump ends unhurt: its EnemyDefeat event, and its animation is over.</summary>
    public static void GetThrough(int side)
    {
        var enemy = Oldest(side);
        // Stop follows EnemyDefeat so Jumping turns false and the next Oldest call moves on to the
        // next enemy.
        enemy?.SendMessage("EnemyDefeat");
        enemy?.GetComponent<Animation>().Stop();
    }

    public static string Status()
    {
        var status = "count " + (UI.CountText.gameObject.activeSelf ? UI.CountText.text : "-")
            + " | score " + UI.ScoreNinja1Text.text + ":" + UI.ScoreNinja2Text.text + " | level " + UI.LevelText.text
            + (UI.DrawMark.activeSelf ? " | DRAW" : "") + (UI.ExitPopup.activeSelf ? " | EXIT POPUP" : "")
            + " | debug \"" + Fight.DebugObject.GetComponent<Text>().text + "\"";
        // Each side lists its enemies that have a State, in scene order, with a jumping one bare
        // and the others in brackets, for example " | Enemy1: (Upper) Lower".
        for (int side = 1; side <= 2; side++)
            status += " | Enemy" + side + ":" + string.Concat(GameObject.FindGameObjectsWithTag("Enemy" + side)
                .Where(e => e.GetComponent<SC_Enemy>().State != null)
                .Select(e => Jumping(e) ? " " + e.GetComponent<SC_Enemy>().State : " (" + e.GetComponent<SC_Enemy>().State + ")"));
        return status;
    }
}
