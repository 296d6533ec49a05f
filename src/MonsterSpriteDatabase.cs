/*
 * Asset mapping monster ids to an icon, a default sprite and animation data, maintained through
 * inspector buttons. LoadXML rebuilds the list from the monster XML text. The other buttons fill
 * gaps from the default entry, prune entries lacking animation, copy names from animation data, or
 * derive icons and default sprites. At runtime GetMonsterSpriteData looks entries up by id.
 */
using System.Collections.Generic;
using UnityEngine;
using EasyEditor;

public class MonsterSpriteDatabase : ScriptableObject {

	[Inspector(group = "default data")]
	public MonsterSpriteData defaultMonsterSprite;

	[Inspector(group = "data list")]
	public List<MonsterSpriteData> monsterSpriteList;

	[Inspector(group = "data list" , order = 1)]
	public TextAsset monsterDataXMLTextAsset;
	
	MonsterDataXML monsterDataXML;

	[Inspector(group = "data list" , order = 1)]
	public void LoadXML()
	{
		List<MonsterSpriteData> loadData = new List<MonsterSpriteData>();

		monsterDataXML = XmlIO.LoadXmlFromText<MonsterDataXML> (monsterDataXMLTextAsset.text);
		foreach (MonsterData data in monsterDataXML.monsterDataList){
			MonsterSpriteData newData = new MonsterSpriteData ();
			newData.id = data.id;
			newData.rarity = data.rarity;
			loadData.Add (newData);
		}

		// Art already assigned to an id carries over, ids missing from the XML are dropped, and
		// new ids start empty. Example: a list of A, B and an XML of B, C give B with its old art
		// and C with none.
		if (monsterSpriteList.Count > 0)
		{
			foreach (MonsterSpriteData msd in loadData)
			{
				MonsterSpriteData existingSpriteData = monsterSpriteList.Find (x => x.id == msd.id);
				if (existingSpriteData != null)
				{
					msd.iconSprite = existingSpriteData.iconSprite;
					msd.defaultSprite = existingSpriteData.defaultSprite;
					msd.animData = existingSpriteData.animData;
				}
			}
		}

		// The list comes out in XML order, with rarity taken from the XML.
		monsterSpriteList.Clear ();
		monsterSpriteList = loadData;
	}

	[Inspector(group = "data list" , order = 1)]
	public void AssignUnfilledWithDefaultData()
	{
		foreach(MonsterSpriteData data in monsterSpriteList)
		{
			if (data.iconSprite == null) { data.iconSprite = defaultMonsterSprite.iconSprite; }
			if (data.animData == null) { data.animData = defaultMonsterSprite.animData; }
			if (data.defaultSprite == null) { data.defaultSprite = defaultMonsterSprite.defaultSprite; }
		}
	}

	[Inspector(group = "data list" , order = 1)]
	public void RemoveSpriteDataWithoutAnim()
	{
		List<MonsterSpriteData> removeData = new List<MonsterSpriteData>();
		foreach(MonsterSpriteData data in monsterSpriteList)
		{
			if (data.animData == null)
			{
				removeData.Add(data);
			}
		}

		// Removal happens in a second pass because changing a List during its foreach throws.
		foreach (MonsterSpriteData data in removeData)
		{
			monsterSpriteList.Remove (data);
		}
	}

	public MonsterSpriteData GetMonsterSpriteData(string id)
	{
		// Returns the first entry with a matching id, or null when none matches.
		return monsterSpriteList.Find(x => x.id.Equals(id));
	}

	[Inspector(group = "data list" , order = 1)]
	public void AssignNameFromAnimData()
	{
		foreach(MonsterSpriteData msd in monsterSpriteList)
		{
			if (msd.animData != null)
			{
				//assign name
				msd.name = msd.animData.animName;
			}
		}
	}

	[Inspector(group = "data list" , order = 1)]
	public void AssignIconsAndDefault()
	{
		foreach(MonsterSpriteData data in monsterSpriteList)
		{
			if (data.animData != null)
			{
				// Each entry with animation data needs an idle state with at least one frame; that
				// state's first frame becomes the default sprite.
				AnimState animState = data.animData.animationList.Find (x => x.animName.Equals ("idle"));
				data.defaultSprite = animState.frameList[0];
				data.iconSprite = data.animData.portraitIcon;
			}
		}
	}
}

[System.Serializable]
public class MonsterSpriteData
{
	public string name;
	public string id;
	public RARITY rarity;

	public Sprite iconSprite;
	public Sprite defaultSprite;
	public AnimationData animData;
}
