using UnityEngine;

namespace EasyEditor {
	/// <summary>
	/// Sample sound handler that SoundManager creates as a child; ID names the sound it handles.
	/// </summary>
	public class SoundHandler : MonoBehaviour {

		public string ID;
	}
}
