using UnityEngine;
using System.Collections.Generic;		// for Lists

using System.Xml.Serialization;			// for XML

using System.Xml;

[System.Serializable]
[XmlRoot("Mercenaries")]
public class MercenaryXMLData
{

    /// <summary>
    /// Each &lt;Mercenary&gt; child of the root becomes one entry; a document with none leaves
    /// specList empty or null.
    /// </summary>
    [XmlElement("Mercenary")]
    public List<MercenarySpecs> specList;
}

/// <summary>
/// this class describe the spec of a mercenary
/// </summary>
[System.Serializable]
public class MercenarySpecs {

    [XmlAttribute("id")]
    public int ID;

    [XmlAttribute("name")]
    public string mercenaryName;

    /// <summary>
    /// achievement associated to this mercenary
    /// </summary>
    [XmlAttribute("achievement")]
    public string achievementID;

    /// <summary>
    /// required floor number to unlock this mercenary
    /// </summary>
    [XmlAttribute("floor")]
    public int requiredFloor;

    /// <summary>
    /// how long will it takes to finish this mercenary mission (seconds)
    /// </summary>
    [XmlAttribute("duration")]
    public float missionDurationInseconds;
}
