using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// One dialog entry of a cutscene: the scene picture, who speaks, what is said, and whether Skip
/// is offered. Read from the cutscene XML; CutsceneManager fills the sprites by name.
/// </summary>
public class CutSceneData
{
	[XmlAttribute("skipable")] public bool skipable;

	[XmlElement("Scene")] public CutsceneSprite cutsceneSprite;
	[XmlElement("Actor")] public CutsceneActor actor;
	[XmlElement("Text")] public CutsceneDialog dialog;
}

public class CutsceneSprite
{
	[XmlAttribute("sprite")] public string spriteName;

	[XmlIgnore] public Sprite cutscene;
}

public class CutsceneActor
{
	[XmlAttribute("name")] public string name;
	[XmlAttribute("sprite")] public string spriteName;

	[XmlIgnore] public Sprite actorSprite;
}

/// <summary>
/// The text typed out, with the effects played before and after it. Effects left out of the
/// XML are NONE.
/// </summary>
public class CutsceneDialog
{
	[XmlText] public string textData;
	[XmlAttribute("opening")] public CUTSCENE_EFFECT openingEffect = CUTSCENE_EFFECT.NONE;
	[XmlAttribute("closing")] public CUTSCENE_EFFECT closingEffect = CUTSCENE_EFFECT.NONE;
}
