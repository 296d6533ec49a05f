/*
 * Component that, through an Inspector-exposed method, creates a child GameObject carrying a
 * SoundHandler. The child is named after the typed sound name.
 */
using UnityEngine;
using EasyEditor;

namespace EasyEditor {
	public class SoundManager : MonoBehaviour {

		[Image]
		public string easyEditorImage = "Assets/EasyEditor/Examples/icon.png";

		[Comment("Ensure you input a new sound name before to click on Add Sound Handler")]
		[Space(20)]
		public string newSoundName = string.Empty;

		[Inspector]
		private void AddSoundHandler() {
			// The same newSoundName becomes both the object name and the handler's ID, so set the
			// name before calling this.
			GameObject soundHandler = new GameObject(newSoundName, typeof(SoundHandler));
			// Position is set before parenting, so the child keeps the manager's world position.
			soundHandler.transform.position = transform.position;
			soundHandler.transform.parent = transform;
			SoundHandler sh = soundHandler.GetComponent<SoundHandler>();
			sh.ID = newSoundName;
		}
	}
}
