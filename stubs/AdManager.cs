// Stand-in for the ad and leaderboard services: prints what would be shown. A rewarded video is
// watched to its end, so its reward is given.
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    void Awake()
    {
        Scripts.adManager = this;
    }

    public void ShowInterstitial()
    {
        Debug.Log("[ad] interstitial shown");
    }

    public void ShowUnityAdAndEarn(Action onWatched)
    {
        Debug.Log("[ad] rewarded video shown and watched");
        onWatched();
    }

    public void OpenLeaderBoard()
    {
        Debug.Log("[ad] leaderboard opened");
    }
}
