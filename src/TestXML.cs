/*
 * When its EasyEditor Inspector button is pressed, parses the assigned XML text asset into
 * TestData through XmlIO and logs the result. TestData maps the GameData root and its intVal,
 * stringVal and floatVal elements onto its fields.
 */
using System.Xml.Serialization;
using UnityEngine;
using EasyEditor;
public class TestXML : MonoBehaviour 
{
	#region VARIABLES
	public TextAsset xmlToLoad;
	#endregion
	#region UNITY_FUNCTIONS	
	void Start () 
	{
		
	}
	void Update () 
	{
		
	}
	#endregion

	#region INSPECTOR_EVENTS
	[Inspector(order = 1)]
	public void TestLoad(){
		var data =  XmlIO.LoadXmlFromText<TestData>(xmlToLoad.text);
		Debug.Log(data.ToString());
	}
	#endregion
}
#region CLASS
[XmlRoot("GameData")]
public class TestData{
	[XmlElement("intVal")]
	public int myIntValue;
	[XmlElement("stringVal")]
	public string myStringValue;
	[XmlElement("floatVal")]
	public float myFloatValue;
	public override string ToString ()
	{
		// Doubled braces print literal braces around the field list.
		return string.Format ("[TestData]{{myIntValue:{0}, myStringValue:{1}, myFloatValue:{2}}}" , myIntValue , myStringValue , myFloatValue);
	}
}
#endregion
