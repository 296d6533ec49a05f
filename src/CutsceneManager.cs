using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Plays the named cutscenes on the full-screen view, one dialog entry after another, and raises
/// onCutsceneComplete with the name once the last entry is done or Skip is pressed. Lives across
/// scenes together with its view.
/// </summary>
public class CutsceneManager : MonoBehaviour
{
	public static CutsceneManager Instance = null;

	public delegate void OnCutsceneComplete(string cutsceneName);
	public OnCutsceneComplete onCutsceneComplete;

	public FullCutsceneView cutsceneView;
	public TextAsset cutsceneXML;

	[Header("sprites, looked up by name from the XML")]
	public List<Sprite> sceneSprites;
	public List<Sprite> actorSprites;

	private Dictionary<string, List<CutSceneData>> cutscenes;
	private string currentName;
	private List<CutSceneData> currentCutscene;

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(this);

		LoadCutscenes();
	}

	void LoadCutscenes()
	{
		CutsceneXMLData data = XmlIO.LoadXmlFromText<CutsceneXMLData>(cutsceneXML.text);

		cutscenes = new Dictionary<string, List<CutSceneData>>();
		foreach (CutsceneXML cutscene in data.cutscenes)
		{
			foreach (CutSceneData entry in cutscene.entries)
			{
				entry.cutsceneSprite.cutscene = sceneSprites.Find(x => x.name.Equals(entry.cutsceneSprite.spriteName));
				entry.actor.actorSprite = actorSprites.Find(x => x.name.Equals(entry.actor.spriteName));
			}
			cutscenes.Add(cutscene.name, cutscene.entries);
		}
	}

	/// <summary>
	/// Shows the first entry of the cutscene. An unknown name is logged and nothing plays.
	/// </summary>
	public void PlayCutsceneBySceneName(string name)
	{
		if (!cutscenes.ContainsKey(name))
		{
			Debug.LogWarning("no cutscene named " + name);
			return;
		}

		currentName = name;
		currentCutscene = cutscenes[name];

		cutsceneView.ShowCutscene(currentCutscene[0]);
	}

	/// <summary>
	/// Skip ends the whole cutscene at once.
	/// </summary>
	public void SkipCutscene(CutSceneData current)
	{
		cutsceneView.InstantHideCutscene();
		EndCutscene();
	}

	/// <summary>
	/// Next pressed on an entry: shows the entry after it, or fades the view out and ends the
	/// cutscene after the last one.
	/// </summary>
	public void CutsceneComplete(CutSceneData current)
	{
		int next = currentCutscene.IndexOf(current) + 1;

		if (next < currentCutscene.Count)
		{
			cutsceneView.ContinueCutscene(currentCutscene[next]);
		}
		else
		{
			cutsceneView.HideCutscene();
			EndCutscene();
		}
	}

	/// <summary>
	/// Called once the view is told to hide, so a handler may start the next cutscene at once.
	/// </summary>
	void EndCutscene()
	{
		if (onCutsceneComplete != null) onCutsceneComplete(currentName);
	}
}

[XmlRoot("Cutscenes")]
public class CutsceneXMLData
{
	[XmlElement("Cutscene")] public List<CutsceneXML> cutscenes;
}

public class CutsceneXML
{
	[XmlAttribute("name")] public string name;
	[XmlElement("Dialog")] public List<CutSceneData> entries;
}
