/*
 * Keeps one persistent link to the UM game service. ConnectService stores the caller's callback,
 * subscribes the handlers and starts the connection. The Google Play result is passed to the
 * callback as a bool. When a player connects, the floor and soul scores are submitted and
 * achievements are checked again. Score results are only logged, and only when GameData.showLog is
 * set.
 */
using UnityEngine;
using System;

public class GameServiceHandler : MonoBehaviour
{
    public static GameServiceHandler Instance;

    private Action<bool> onConnectingDone = null;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);
    }

    public void ConnectService(Action<bool> onConnectingDone)
    {
        // Only the latest callback is kept; an earlier caller is no longer told the result.
        this.onConnectingDone = onConnectingDone;

        // The handlers are added with += on each call, so each further call adds one more copy of
        // each.
        UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
        UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
        UM_GameServiceManager.ActionScoreSubmitted += HandleActionScoreSubmitted;
        GooglePlayConnection.ActionConnectionResultReceived += HandleGooglePlayConnectResult;

        UM_GameServiceManager.Instance.Connect();
    }


    public void SubmitHighestFloorScore(int zone)
    {
        UM_GameServiceManager.Instance.SubmitScore("max-zone", zone, 0L);
    }

    public void SubmitTotalSoulScore(long score)
    {
        UM_GameServiceManager.Instance.SubmitScore("total-soul", score, 0L);
    }

    private void OnPlayerConnected()
    {
        Debug.Log("connection!");
        // Submits maxFloorReached plus one; for example, 4 is submitted as 5.
        SubmitHighestFloorScore((int)GameData.Instance.maxFloorReached + 1);
        SubmitTotalSoulScore((int)GameData.Instance.totalSoulCollected);
        // Achievements unlocked before the connection are reported now.
        Ixdeza.Module.Achievements.AchievementManager.Instance.RecheckAchievements();
    }

    private void OnPlayerDisconnected()
    {
    }
    /// <summary>
    /// Reports only the Google Play connection result, as IsSuccess.
    /// </summary>
    private void HandleGooglePlayConnectResult(GooglePlayConnectionResult result)
    {
        if (onConnectingDone != null)
        {
            onConnectingDone(result.IsSuccess);
        }
    }
    private void HandleActionScoreSubmitted(UM_LeaderboardResult res)
    {
        if (res.IsSucceeded)
        {
            UM_Score score = res.Leaderboard.GetCurrentPlayerScore();
            if (GameData.Instance.showLog)
            {
                Debug.Log("Score submitted, new player high score: " + score.LongScore);
            }
        }
        else
        {
            if (GameData.Instance.showLog)
            {
                Debug.Log("Score submission failed: " + res.Error.Code + " / " + res.Error.Description);
            }
        }
    }
}
