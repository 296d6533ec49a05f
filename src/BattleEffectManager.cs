/*
 * Registers particle effects by name from an inspector list into a dictionary at Awake and exposes
 * a static instance for looking them up and playing them.
 */
using UnityEngine;
using System.Collections.Generic;
using System; 

public class BattleEffectManager : MonoBehaviour {

	public static BattleEffectManager instance;

	public List<EffectData> effectList;
	public Dictionary<string, EffectData> effectDicitionary; 

	void Awake()
	{
		effectDicitionary = new Dictionary<string, EffectData>();
		foreach (EffectData data in effectList) {
			// Dictionary.Add throws on a repeated name, so each EffectData needs a unique name.
			effectDicitionary.Add(data.name, data); 
		}

		instance = this; 
	}

	void Start () {
	}

	private void DisableAllEffects(){
		foreach (EffectData data in effectList) {
			data.isActivated = false; 
			data.particle.gameObject.SetActive(false);
		}
	}

	public ParticleSystem GetEffectParticle(string name){
		// An unknown name throws KeyNotFoundException, both here and in PlayEffect.
		return effectDicitionary[name].particle; 
	}

	public void PlayEffect(string name){ 
		effectDicitionary[name].particle.Play (); 
	}

	
}

[Serializable]
public class EffectData{
	public string name; 
	public ParticleSystem particle;
	public bool isActivated;
}
