/*
 * Runs a two-player fight match. A countdown coroutine starts play, Update spawns a pair of
 * enemies on a timer read from a per-level table, and the hit and defeat reports from both sides
 * decide each round. The GameState string drives Update: "GameStartReady" during the countdown,
 * "Play" while spawning, "RoundStop" for a two-second pause before the next countdown, and
 * "ST_GameEnd" once a side's score reaches EndCount. The report methods, RoundEnd, RoundStop,
 * GameEnd and the reset helpers all share the scores, the level counters and the list of spawned
 * enemies. GameStart must be called to begin the first round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SC_GameManagerFight : MonoBehaviour
{
    public GameObject DebugObject;
    public GameObject Ninja2EnemyPoint;
    public GameObject Ninja1EnemyPoint;
    public GameObject Enemy1;
    public GameObject Enemy2;
    public GameObject Ninja1;
    public GameObject Ninja2;
    public GameObject UIManager;

    private Vector3 Ninja2EnemyPosition;
    private Vector3 Ninja1EnemyPosition;
    /// <summary>
    /// Round wins that end the game. RoundEnd and AddScore compare with ==, which works because
    /// each score rises by exactly one per round won.
    /// </summary>
    public int EndCount;

    public float SpendTime;
    public float SpendedTime;
    public float StartTime;
    private float StopCounter;

    public int Levels;
    public float LevelUpTime;

    private int ScoreNinja2;
    private int ScoreNinja1;

    public int EnemyCounter;
    private int EnemyCounterCheck;
    private int EnemyCounterSum;
    /// <summary>
    /// 0 means nothing recorded, 1 means Defeat reported this enemy, and 2 means AddScore ran for
    /// this side. Defeat reads the pair to decide the round.
    /// </summary>
    private int Enemy1DefeatCheck;
    private int Enemy2DefeatCheck;
    private int CurrentEnemy;
    private int EnemySpawn;
    /// <summary>
    /// Stays null until StartGamePlay first runs, so Update only handles the Escape key before
    /// GameStart.
    /// </summary>
    private string GameState;

    [HideInInspector]
    public bool Ninja1Ready;

    [HideInInspector]
    public bool Ninja2Ready;

    [HideInInspector]
    public int CreateCount;


    void Start()
    {
        // Random.Range with int arguments excludes the maximum, so this gives 0 or 1.
        EnemySpawn = UnityEngine.Random.Range(0, 2); //Define starting enemy;
    }

    private int player1Result;
    private int player2Result;

    private bool player1ResultRecv;
    private bool player2ResultRecv;

    /// <summary>
    /// Seconds until the next enemy pair, indexed by Levels - 1. Levels past the end reuse the last
    /// entry, so the table must hold at least one entry.
    /// </summary>
    [SerializeField]
    private float[] ListEnemyTimeTable;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UIManager.GetComponent<SC_UIManagerFight>().ExitPopupEnable();
        }

        if (GameState == "Play")
        {
            // StartGamePlay leaves SpendTime at 0, so the first pair spawns on the first Play
            // frame.
            SpendTime -= Time.deltaTime;

            if (SpendTime < 0)
            {
                CreateCount++;
                StartCoroutine(CreateEnemy(0));
                StartCoroutine(CreateEnemy(1));

                // Clamps to the last entry. For example, with 3 entries and Levels 5, idx 4
                // becomes 2.
                var idx = Levels - 1;
                if (ListEnemyTimeTable.Length <= idx)
                {
                    idx = ListEnemyTimeTable.Length - 1;
                }

                SpendTime = ListEnemyTimeTable[idx];
                Levels++;
            }
        }

        if (GameState == "RoundStop")
        {
            StopCounter += Time.deltaTime;

            // StartGamePlay sets GameState to "GameStartReady" before its first yield, so this
            // block runs only once per pause. RoundStop zeroes StopCounter for the next pause.
            if (StopCounter >= 2)
            {
                UIManager.GetComponent<SC_UIManagerFight>().RoundReset();
                ResetEnemy();
                StartCoroutine(StartGamePlay());
            }
        }

        if (GameState == "ST_GameEnd")
        {
        }
    }

    private IEnumerator StartGamePlay()
    {
        GameState = "GameStartReady";
    
        // The first call requests the banner and later calls only show it again.
        if (gameCount >= 0)
        {
            if (!bottomBannerInit)
            {
                MonoBehaviourSingleton<GoogleAdmob>.instance.RequestBanner();
                bottomBannerInit = true;
            }
            else
            {
                MonoBehaviourSingleton<GoogleAdmob>.instance.ShowBanner(true);
            }
        }

        // The pre-decrement sends 3, 2 and 1 with a one-second wait after each, then sends 0 and
        // breaks, so play starts about three seconds later.
        int startCount = 4;
        while (true)
        {
            this.UIManager.GetComponent<SC_UIManagerFight>().StartCount(--startCount);
            if (startCount == 0) break;
            yield return new WaitForSeconds(1);
        }

        GameState = "Play";
        SpendTime = 0;
        Levels = 1;
        CreateCount = 0;
    }

    List<GameObject> enemyList = new List<GameObject>();

    private bool bottomBannerInit;
    private int gameCount;
    private int hitLevel;

    [HideInInspector]
    public bool GameStartReady;

    private IEnumerator CreateEnemy(int player)
    {

    // A random 0–0.1 s delay, so the two sides' enemies do not appear on the same frame.
    yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.1f));

        // Each spawn takes x and rotation from a spawn point and y from a stored position of the
        // opposite side. Player 1 gets the Enemy2 prefab and player 0 gets Enemy1.
        Vector3 pos;
        Quaternion rot;
        GameObject enemy;
        if (player == 1)
        {
            pos = new Vector3(Ninja2EnemyPoint.transform.position.x, Ninja1EnemyPosition.y, 0);
            rot = Ninja1EnemyPoint.transform.rotation;
            enemy = Enemy2;
        }
        else
        {
            pos = new Vector3(Ninja1EnemyPoint.transform.position.x, Ninja2EnemyPosition.y, 0);
            rot = Ninja2EnemyPoint.transform.rotation;
            enemy = Enemy1;
        }

        var enemyNew = Instantiate(enemy, pos, rot);
        // Levels is read after the delay, by which time Update has already incremented it. For the
        // first pair it reads 2.
        enemyNew.GetComponent<SC_Enemy>().SetLevel(Levels);
        EnemySpawn = player;

        // Tracked so RoundStop can stop the enemies' animations and ResetEnemy can destroy them.
        enemyList.Add(enemyNew);
    }

    public void SetHitResult(int result, string Player, int level)
    {
        // Reports that arrive after a round or the game has ended are dropped.
        if (GameState == "ST_GameEnd" || GameState == "RoundStop")
            return;
        if (Player == "Ninja1" || Player == "Enemy1")
        {
            player1ResultRecv = true;
            player1Result = result;
            if (result == 1)
                Ninja1.GetComponent<SC_Player>().SetAttackEnable(true);
        }
        else if (Player == "Ninja2" || Player == "Enemy2")
        {
            player2ResultRecv = true;
            player2Result = result;
            if (result == 1)
                Ninja2.GetComponent<SC_Player>().SetAttackEnable(true);
        }

        // Decides only once both sides have reported. A result of 1 from a side means that side
        // survives the exchange.
        if (player1ResultRecv && player2ResultRecv)
        {
            if (player1Result == 0 && player2Result == 0)
            {
                DebugObject.GetComponent<SC_Text>().Message = " Draw";
                Ninja1.GetComponent<SC_Player>().DefeatAction();
                Ninja2.GetComponent<SC_Player>().DefeatAction();
                RoundEnd("Draw");
            }
            else if (player1Result == 0 && player2Result == 1)
            {
                DebugObject.GetComponent<SC_Text>().Message = " RedWin";
                ScoreNinja2++;
                Ninja1.GetComponent<SC_Player>().DefeatAction();
                RoundEnd("Ninja2");
            }
            else if (player1Result == 1 && player2Result == 0)
            {
                DebugObject.GetComponent<SC_Text>().Message = " BluWin";
                ScoreNinja1++;
                Ninja2.GetComponent<SC_Player>().DefeatAction();
                RoundEnd("Ninja1");
            }
            else if (player1Result == 1 && player2Result == 1)
            {
                // When both sides survive, the round continues and hitLevel counts these exchanges
                // for the UI, the achievement and later the leaderboard.
                DebugObject.GetComponent<SC_Text>().Message = " BothWin";
                hitLevel++;
                UIManager.GetComponent<SC_UIManagerFight>().SetLevel(hitLevel);
                MonoBehaviourSingleton<GooglePlayGame>.instance.SetAchievemntScore(hitLevel);
            }
            // Cleared for the next exchange even when the round has ended. A result other than 0
            // or 1 matches no branch and is simply discarded here.
            player1ResultRecv = false;
            player2ResultRecv = false;
            player1Result = 0;
            player2Result = 0;
        }
    }

    public void AddScore(string Player)
    {
        // Marks the side with 2 for Defeat. Result is called only when the score already equals
        // EndCount.
        if (Player == "Ninja1")
        {
            Enemy1DefeatCheck = 2;
            if (ScoreNinja1 == EndCount)
            {
                Result("Ninja1");
            }
        }
        else if (Player == "Ninja2")
        {
            Enemy2DefeatCheck = 2;
            if (ScoreNinja2 == EndCount)
            {
                Result("Ninja2");
            }
        }
    }

    public void ResetScore()
    {
        ScoreNinja1 = 0;
        ScoreNinja2 = 0;
    }

    public void Result(string Winner)
    {
    }

    public void Defeat(int EnemyNumber, string Enemy, int level)
    {
        // Both branches record the same mark. The only difference is that a new EnemyNumber
        // replaces CurrentEnemy.
        if (CurrentEnemy == EnemyNumber)
        {
            if (Enemy == "Enemy1")
            {
                Enemy1DefeatCheck = 1;
            }

            else if (Enemy == "Enemy2")
            {
                Enemy2DefeatCheck = 1;
            }
        }
        else
        {
            if (Enemy == "Enemy1")
            {
                CurrentEnemy = EnemyNumber;
                Enemy1DefeatCheck = 1;
            }

            else if (Enemy == "Enemy2")
            {
                CurrentEnemy = EnemyNumber;
                Enemy2DefeatCheck = 1;
            }
        }

        // 1 and 1 is a draw. 1 with 2 means Ninja2 wins and 2 with 1 means Ninja1 wins, each
        // adding one to that score. 2 and 2 only resets. Any other pair waits for the next report.
        if (Enemy1DefeatCheck == 1 && Enemy2DefeatCheck == 1)
        {
            Enemy1DefeatCheck = 0;
            Enemy2DefeatCheck = 0;
            DebugObject.GetComponent<SC_Text>().Message = " Draw";
            Debug.Log("Draw");
            Ninja1.GetComponent<SC_Player>().DefeatAction();
            Ninja2.GetComponent<SC_Player>().DefeatAction();
            RoundEnd("Draw");
        }
        else if (Enemy1DefeatCheck == 1 && Enemy2DefeatCheck == 2)
        {
            DebugObject.GetComponent<SC_Text>().Message = " RedWin";
            ScoreNinja2 += 1;
            Ninja1.GetComponent<SC_Player>().DefeatAction();
            RoundEnd("Ninja2");
            Enemy1DefeatCheck = 0;
            Enemy2DefeatCheck = 0;
        }
        else if (Enemy1DefeatCheck == 2 && Enemy2DefeatCheck == 1)
        {
            DebugObject.GetComponent<SC_Text>().Message = " BluWin";
            ScoreNinja1 += 1;
            Debug.Log("Blue Win");
            Ninja2.GetComponent<SC_Player>().DefeatAction();
            RoundEnd("Ninja1");
            Enemy1DefeatCheck = 0;
            Enemy2DefeatCheck = 0;
        }
        else if (Enemy1DefeatCheck == 2 && Enemy2DefeatCheck == 2)
        {
            Enemy1DefeatCheck = 0;
            Enemy2DefeatCheck = 0;
            DebugObject.GetComponent<SC_Text>().Message = " BothWin";
        }
    }

    public void DieCheck(string Ninja)
    {
    }

    public void GameStart()
    {
        UIManager.GetComponent<SC_UIManagerFight>().InGameActive();
        StartCoroutine(StartGamePlay());
    }

    public void GameEnd()
    {
        // Scores are zeroed here after RoundEnd has already shown them, so the next GameStart
        // starts from 0.
        GameState = "ST_GameEnd";
        StartTime = 0;
        SpendTime = 0;
        SpendedTime = 0;
        ScoreNinja1 = 0;
        ScoreNinja2 = 0;
        EnemyCounter = 0;
        EnemyCounterCheck = 0;
        Levels = 0;
        StopCounter = 0;
        Enemy1DefeatCheck = 0;
        Enemy2DefeatCheck = 0;
        CurrentEnemy = 0;
        hitLevel = 0;
        Ninja1Ready = false;
        Ninja2Ready = false;
        // StartGamePlay checks gameCount before showing the banner.
        ++gameCount;
    }

    public void RoundStop()
    {
        GameState = "RoundStop";
        // The leaderboard gets hitLevel before it is zeroed below.
        MonoBehaviourSingleton<GooglePlayGame>.instance.SendBoardScore(hitLevel);
        StartTime = 0;
        SpendTime = 0;
        SpendedTime = 0;
        EnemyCounter = 0;
        Levels = 0;
        StopCounter = 0;
        hitLevel = 0;
        // Enemies stay alive and listed during the pause. ResetEnemy destroys them when Update's
        // two seconds pass.
        for (int i = 0; i < enemyList.Count; i++)
            enemyList[i].GetComponent<SC_Enemy>().StopAni();
    }

    public void RoundEnd(string Result)
    {
        if (Result == "Ninja1")
        {
            UIManager.GetComponent<SC_UIManagerFight>().AddScoreNinja1(ScoreNinja1);
            // An exact match ends the game, and any lower score pauses for another round. A Result
            // value not handled here changes nothing.
            if (ScoreNinja1 == EndCount)
            {
                GameEnd();
            }
            else
            {
                RoundStop();
            }
        }
        else if (Result == "Ninja2")
        {
            UIManager.GetComponent<SC_UIManagerFight>().AddScoreNinja2(ScoreNinja2);
            if (ScoreNinja2 == EndCount)
            {
                GameEnd();
            }
            else
            {
                RoundStop();
            }
        }
        else if (Result == "Draw")
        {
            UIManager.GetComponent<SC_UIManagerFight>().DrawNinja();
            RoundStop();
        }
    }

    public void ResetEnemy()
    {
        Ninja1.GetComponent<SC_Player>().AttackEnd();
        Ninja2.GetComponent<SC_Player>().AttackEnd();

        // The list is cleared afterwards so later spawns start a fresh list.
        for (int i = 0; i < enemyList.Count; i++)
            enemyList[i].GetComponent<SC_Enemy>().Destroy2();

        enemyList.Clear();
    }

    public void RemoveEnemy(GameObject enemy)
    {
        // Removes only the first matching reference and stops there. If nothing matches, the list
        // is unchanged.
        for (int i = 0; i < enemyList.Count; i++)
        {
            if (enemyList[i] == enemy)
            {
                enemyList.RemoveAt(i);
                break;
            }
        }
    }
}
