/*
 * Picks an enemy rarity for a floor from a serialized list of occurrence entries, chosen by enemy
 * type.
 */
using UnityEngine;

using System;
using System.Xml.Serialization;
using System.Collections.Generic;

public class EnemyOccurenceDatabase : MonoBehaviour {
	public List<EnemyOccurence> enemyOccurenceList;

	/// <summary>
	/// The last listed entry whose reqFloor is at most floorIndex applies; if none does,
	/// defaultRarity is returned. Creeps get a uniform pick from minRarity to maxRarity inclusive,
	/// with the +1 offsetting the exclusive integer maximum. Middle bosses and bosses share
	/// bossRarity, and any other type yields COMMON.
	/// </summary>
	public RARITY GetEnemyRarityToUse(int floorIndex, EnemyType enemyType, RARITY defaultRarity = RARITY.COMMON){
		EnemyOccurence bestFit=null;
		
		foreach(EnemyOccurence eo in enemyOccurenceList){
			if(eo.reqFloor<=floorIndex)
				bestFit=eo;
		}
		
		if(bestFit==null){
			return defaultRarity;
		}
		
		RARITY rarityToPick=RARITY.COMMON;
		
		switch(enemyType){
		case EnemyType.CREEP:rarityToPick=(RARITY)UnityEngine.Random.Range((int)bestFit.minRarity, (int)bestFit.maxRarity+1);break;
		case EnemyType.MINI_BOSS : rarityToPick=bestFit.miniBossRarity;break;
		case EnemyType.MIDDLE_BOSS : rarityToPick=bestFit.bossRarity;break;
		case EnemyType.BOSS : rarityToPick=bestFit.bossRarity;break;
		}
		
		return rarityToPick;
	}
}

[Serializable]
public class EnemyOccurence{
	public int reqFloor;
	public RARITY minRarity;
	public RARITY maxRarity;
	public RARITY miniBossRarity;
	public RARITY bossRarity;
}
