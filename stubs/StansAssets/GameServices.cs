// Stand-in for Stan's Assets' Ultimate Mobile game services (UM_GameServiceManager, Google Play
// connection, leaderboards, achievements). Not the real library and no service is reached: Connect signs
// in a local player at once, and scores and achievements are recorded in memory and logged.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

namespace SA.Common.Models
{
	public class Error
	{
		public int Code { get; private set; }
		public string Description { get; private set; }

		public Error(int code, string description)
		{
			Code = code;
			Description = description;
		}
	}
}

public class GooglePlayConnectionResult
{
	public bool IsSuccess { get; private set; }

	public GooglePlayConnectionResult(bool isSuccess)
	{
		IsSuccess = isSuccess;
	}
}

public class GooglePlayConnection
{
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	internal static void RaiseConnectionResult(GooglePlayConnectionResult result)
	{
		if (ActionConnectionResultReceived != null)
			ActionConnectionResultReceived(result);
	}
}

public class UM_Score
{
	public long LongScore { get; private set; }

	public UM_Score(long longScore)
	{
		LongScore = longScore;
	}
}

public class UM_Leaderboard
{
	private readonly UM_Score currentPlayerScore;

	public string Id { get; private set; }

	public UM_Leaderboard(string id, long currentPlayerScore)
	{
		Id = id;
		this.currentPlayerScore = new UM_Score(currentPlayerScore);
	}

	public UM_Score GetCurrentPlayerScore()
	{
		return currentPlayerScore;
	}
}

public class UM_LeaderboardResult
{
	public bool IsSucceeded { get; private set; }
	public UM_Leaderboard Leaderboard { get; private set; }
	/// <summary>
	/// Null when the submission succeeded.
	/// </summary>
	public Error Error { get; private set; }

	public UM_LeaderboardResult(UM_Leaderboard leaderboard)
	{
		IsSucceeded = true;
		Leaderboard = leaderboard;
	}
}

public class UM_Achievement
{
	public string id;
	public int Steps;
	public bool IsIncremental;
	public bool IsOpen;
	public string Description;
	public string AndroidId;
	public string IOSId;
}

public class UltimateMobileSettings
{
	private static readonly UltimateMobileSettings instance = new UltimateMobileSettings();

	public static UltimateMobileSettings Instance
	{
		get { return instance; }
	}

	public List<UM_Achievement> Achievements = new List<UM_Achievement>();

	public void AddAchievement(UM_Achievement achievement)
	{
		Achievements.Add(achievement);
	}
}

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
	public static event Action OnPlayerConnected;
	public static event Action OnPlayerDisconnected;
	public static event Action<UM_LeaderboardResult> ActionScoreSubmitted;

	private readonly Dictionary<string, long> scores = new Dictionary<string, long>();
	private readonly Dictionary<string, float> achievementProgress = new Dictionary<string, float>();
	private readonly HashSet<string> unlockedAchievements = new HashSet<string>();

	/// <summary>
	/// The best score submitted to each leaderboard id.
	/// </summary>
	public IReadOnlyDictionary<string, long> Scores
	{
		get { return scores; }
	}

	/// <summary>
	/// The last progress given to IncrementAchievement for each achievement id.
	/// </summary>
	public IReadOnlyDictionary<string, float> AchievementProgress
	{
		get { return achievementProgress; }
	}

	public IReadOnlyCollection<string> UnlockedAchievements
	{
		get { return unlockedAchievements; }
	}

	/// <summary>
	/// Signs in a local player at once: raises GooglePlayConnection.ActionConnectionResultReceived with
	/// success, then OnPlayerConnected.
	/// </summary>
	public void Connect()
	{
		Debug.Log("Game services: local player connected");
		GooglePlayConnection.RaiseConnectionResult(new GooglePlayConnectionResult(true));
		if (OnPlayerConnected != null)
			OnPlayerConnected();
	}

	/// <summary>
	/// Keeps the best score of the leaderboard and answers ActionScoreSubmitted with it.
	/// </summary>
	public void SubmitScore(string leaderboardId, long score, long context)
	{
		long best;
		if (!scores.TryGetValue(leaderboardId, out best) || score > best)
			scores[leaderboardId] = best = score;
		Debug.Log("Game services: score " + score + " submitted to " + leaderboardId + ", best " + best);
		if (ActionScoreSubmitted != null)
			ActionScoreSubmitted(new UM_LeaderboardResult(new UM_Leaderboard(leaderboardId, best)));
	}

	public void IncrementAchievement(string id, float progress)
	{
		achievementProgress[id] = progress;
		Debug.Log("Game services: achievement " + id + " progress " + progress);
	}

	public void UnlockAchievement(string id)
	{
		unlockedAchievements.Add(id);
		Debug.Log("Game services: achievement " + id + " unlocked");
	}
}
