/*
 * Asset holding one monster's name, rarity, level cap, attack, combo and HP bonuses, sprite and
 * animation data.
 */
using UnityEngine;
using EasyEditor;

public class MonsterObject : ScriptableObject {

	public 	string 		monsterName;
	public  RARITY 	rarity;

	public 	int			levelCap;
	[BeginHorizontal]
	public  float 		bonusATK;
	public 	float		bonusCombo;
	[EndHorizontal]
	public  float 		bonusHP;

	public 	Sprite		sprite;
	public	AnimationData animData;
}
