/// <summary>
/// Contract for reading progress and active state, and for stopping timed powerups, per potion
/// type.
/// </summary>
public interface IPowerupTimer
{
	float GetProgress(POTION_TYPE potionType);
	void StopPowerup(POTION_TYPE potionType);
	bool IsActive(POTION_TYPE potionType);
}
