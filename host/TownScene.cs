using UnityEngine;

public static partial class Scenes
{
	static void TownScene()
	{
		Add<TownViewControl>("TownViewControl");
	}
}
