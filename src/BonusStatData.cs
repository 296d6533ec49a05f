/*
 * Holds three bonus stat values in ObscuredFloat fields with fixed defaults; SetData overwrites
 * all three at once from plain floats.
 */
using UnityEngine;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class BonusStatData {

	public ObscuredFloat maxHP = 5.0F;
	public ObscuredFloat comboMultiplier = 0.5F;
	public ObscuredFloat maxATK = 1.0F;

	public BonusStatData(){
	}

	public void SetData(float maxHP, float maxATK, float comboMultiplier){
		this.maxHP = maxHP;
		this.maxATK = maxATK;
		this.comboMultiplier = comboMultiplier;
	}

}
