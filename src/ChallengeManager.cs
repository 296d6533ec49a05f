using UnityEngine;

/// <summary>
/// Entry point for challenge progress from the battle: forwards counter changes to the challenge
/// database and rechecks the active challenges. Every key passed in must be in the database's
/// keyList, or the database throws.
/// </summary>
public class ChallengeManager : MonoBehaviour
{
    public static ChallengeManager Instance;

    public ChallengeDatabase challengeDatabase;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);
    }

    public void IncrementChallengeValue(string key)
    {
        AddChallengeValue(key, 1);
    }

    public void AddChallengeValue(string key, int value)
    {
        challengeDatabase.AddChallengeValue(key, value);
        challengeDatabase.CheckActiveChallenges();
    }
}
