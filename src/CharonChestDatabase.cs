/*
 * Scales soul requirements and coin rewards by level and looks up egg reward tiers from XML parsed
 * in Awake. Start replaces the coin defaults with BattleData values when BattleData exists.
 */
using UnityEngine;

public class CharonChestDatabase : MonoBehaviour {

	public TextAsset charonEggXML;

	private CharonEggDatabase charonEggDatabase;
	private int baseCoinReward=500;
	private float CoinUpFactor=0.5F;

	void Awake () {
		charonEggDatabase=XmlIO.LoadXmlFromText<CharonEggDatabase>(charonEggXML.text);
	}

	/// <summary>
	/// Level 1 or below returns baseValue; above that the result grows with level squared. For
	/// example, level 3, base 100 and factor 0.5 give 450.
	/// </summary>
	public static int GetSoulRequirement(int level, int baseValue, float upFactor){
		if(level<=1) return baseValue;
		return Mathf.RoundToInt((level*level) * baseValue * upFactor);
	}

	public int GetCoinReward(int level){
		if(level<=1) return baseCoinReward;
		return Mathf.RoundToInt((level*level) * baseCoinReward * CoinUpFactor);
	}

	/// <summary>
	/// Returns the last listed tier whose level is at most the given level, or null if none is.
	/// </summary>
	public CharonEggData GetEggRewardData(int level){
		CharonEggData bestFit=null;

		foreach(CharonEggData ced in charonEggDatabase.eggRewardList){
			if(level>=ced.level)
				bestFit=ced;
		}

		return bestFit;
	}

	// Use this for initialization
	void Start () {
		if(BattleData.Instance!=null){
			baseCoinReward=(int)BattleData.Instance.charonChestData.baseCoinReward;
			CoinUpFactor=(float)BattleData.Instance.charonChestData.coinUpFactor;
		}
	}
}
