using UnityEngine;
using System.Collections.Generic;		// for Lists
using System.Xml;
using System.Xml.Serialization;

using UnityEngine.UI;

using EasyEditor;

/// <summary>
/// this class will hold the all monster setting so we can get a list of damage value for every single entitiies spawned
/// </summary>
[XmlRoot("MonsterData")]
public class MonsterDataXML
{
    /// <summary>
    /// Each &lt;Monster&gt; element of the root is read into one MonsterData entry, in document
    /// order.
    /// </summary>
    [XmlElement("Monster")]
    public List<MonsterData> monsterDataList;
}
