using UnityEngine;

/// <summary>
/// Timed slow-down of the enemy: while it runs, EnemyManager charges both attack timers at
/// TimeFactor speed (0 stops them, 0.5 halves them); otherwise at full speed.
/// </summary>
public class EnemyModifier : MonoBehaviour
{
    float timeFactor = 1f;
    float timeModifierTimer = 0;
    bool isPaused = false;

    public float TimeFactor
    {
        get
        {
            return timeModifierTimer > 0 ? timeFactor : 1f;
        }
    }

    public void ActivateTimeModifier(float timeFactor, float duration)
    {
        this.timeFactor = timeFactor;
        timeModifierTimer = duration;
    }

    public void PausePowerups()
    {
        isPaused = true;
    }

    public void ResumePowerups()
    {
        isPaused = false;
    }

    void Update()
    {
        if (!isPaused && timeModifierTimer > 0)
        {
            timeModifierTimer -= Time.deltaTime;
        }
    }
}
