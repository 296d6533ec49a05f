// Stand-in for the NativeShare plug-in. Not the real thing: nothing is shared, the share is only logged.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
	public void ShareScreenshotWithText(string text)
	{
		Debug.Log("NativeShare: screenshot shared with text: " + text);
	}
}
