/*
 * Exercises NumberKMBFormatter with an int, float or double counter chosen by stringType. In
 * AUTO_UP mode Update adds the matching step every frame and reformats; in MANUAL mode only typed
 * input changes the value. The Visibility attributes show only the step field for the selected
 * type in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyEditor;
public class TestStringFormat : MonoBehaviour
{
	#region VARIABLES
	public Text targetText;
	public int initialValue;

	public STRING_TYPE stringType;
	public TEST_MODE testMode;
	[Visibility("stringType" , STRING_TYPE.INT)]
	public int autoAddValueInt = 50;
	[Visibility("stringType" , STRING_TYPE.FLOAT)]
	public int autoAddValueFloat = 50;
	[Visibility("stringType" , STRING_TYPE.DOUBLE)]
	public int autoAddValueDouble = 50;

	private int targetValueInt;
	private float targetValueFloat;
	private double targetValueDouble;
	#endregion
	#region UNITY_FUNCTIONS
	void Start()
	{
		// Start shows the int counter whatever stringType is.
		targetText.text = NumberKMBFormatter.FormatNumber(targetValueInt);
	}
	void Update () 
	{
		// In manual mode only OnInputEnter changes the counter.
		if(testMode == TEST_MODE.MANUAL){
			return;
		}
		switch (stringType)
		{
			case STRING_TYPE.INT:
				// Growth is tied to frame rate: at 60 fps with step 50 the int gains 3000 per
				// second.
				targetValueInt += autoAddValueInt;
				break;
			case STRING_TYPE.FLOAT:
				// The int step is converted to float or double when added.
				targetValueFloat += autoAddValueFloat;
				break;
			case STRING_TYPE.DOUBLE:
				targetValueDouble += autoAddValueDouble;
				break;	
		}
		SetText();
	}
	#endregion
	#region HELPER_FUNCTIONS
	public void SetText(){
		switch (stringType)
		{
			case STRING_TYPE.INT:
				targetText.text = NumberKMBFormatter.FormatNumber(targetValueInt);
				break;
			case STRING_TYPE.FLOAT:
				targetText.text = NumberKMBFormatter.FormatNumber(targetValueFloat);
				break;
			case STRING_TYPE.DOUBLE:
				targetText.text = NumberKMBFormatter.FormatNumber(targetValueDouble);
				break;	
		}	
	}
	/// <summary>
	/// Parses the text into the counter that stringType selects, then redraws.
	/// </summary>
	public void OnInputEnter(string value){
		switch (stringType)
		{
			case STRING_TYPE.INT:
				processInt(value , ref targetValueInt);
				break;
			case STRING_TYPE.FLOAT:
				processFloat(value, ref targetValueFloat);
				break;
			case STRING_TYPE.DOUBLE:
				processDouble(value , ref targetValueDouble);
				break;	
		}
		SetText();
	}
	void processInt(string value, ref int targetValue){
		int prev = targetValue;
		int current = targetValue;
		// On a failed parse TryParse sets current to 0, so prev restores the old value: "abc"
		// keeps 120, "75" sets 75.
		bool success = int.TryParse(value , out current);
		targetValue = success ? current : prev;
	}
	void processFloat(string value , ref float targetValue){
		float prev =targetValue;
		float current = targetValue;
		// float.TryParse follows the current culture's decimal separator.
		bool success = float.TryParse(value , out current);
		targetValue  = success ? current : prev;
	}
	void processDouble (string value , ref double targetValue){
		double prev = targetValue;
		double current = targetValue;
		bool success = double.TryParse(value , out current);
		targetValue = success ? current : prev;
	}
	#endregion
	#region TYPE
	public enum STRING_TYPE{
		/// <summary>
		/// INT is 0, so a new component starts on the int counter.
		/// </summary>
		INT = 0,
		FLOAT,
		DOUBLE,
	}
	public enum TEST_MODE{
		/// <summary>
		/// AUTO_UP is the default mode.
		/// </summary>
		AUTO_UP,
		MANUAL,
	}
	#endregion
}
