using UnityEngine;

public static partial class Scenes
{
	static void BattleScene()
	{
		Add<BattleManager>("BattleManager");
		BattleResult();
	}
}
