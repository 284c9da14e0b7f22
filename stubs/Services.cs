// Stand-ins for outside services that are not rebuilt: the start-up banner (BannerSystem), the AdMob
// banner (GoogleAdmob) and the games service's achievements and leaderboard (GooglePlayGame).
// They show nothing and send nothing; they keep what they were told, for the host and the tests.
using System;
using System.Collections;
using UnityEngine;

public class BannerSystem : MonoBehaviour
{
    public int shows;

    /// <summary>Opens the banner; it closes itself 3 seconds later and then calls onClose.</summary>
    public void Show(Action onClose)
    {
        shows++;
        StartCoroutine(Close(onClose));
    }

    IEnumerator Close(Action onClose)
    {
        yield return new WaitForSeconds(3);
        onClose();
    }
}

public class GoogleAdmob : MonoBehaviourSingleton<GoogleAdmob>
{
    public int requests;
    public bool bannerShown;

    public void RequestBanner() { requests++; }
    public void ShowBanner(bool show) { bannerShown = show; }
}

public class GooglePlayGame : MonoBehaviourSingleton<GooglePlayGame>
{
    public int achievementScore;
    public int boardScore;

    public void SetAchievemntScore(int score) { achievementScore = score; }
    public void SendBoardScore(int score) { boardScore = score; }
}
