/*
 * Holds one bonus option's button and its label text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusSelection : MonoBehaviour {
	public Button selectionButton;
	public Text selectionText;
}
