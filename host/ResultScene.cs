using UnityEngine;

public static partial class Scenes
{
	/// <summary>The result part of the battle scene.</summary>
	static void BattleResult()
	{
	}
}
