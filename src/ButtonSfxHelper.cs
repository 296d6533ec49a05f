/*
 * Plays the sound effect sfxName at the given volume through SfxHelper.Instance whenever the
 * Button on this GameObject is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Button))]
public class ButtonSfxHelper : MonoBehaviour
{
    private Button button;
    public string sfxName;

    [Range(0.0f, 1.0f)]
    public float volume = 1.0f;

    void OnEnable()
    {
        button = GetComponent<Button>();
        // Remove-then-add keeps one listener across repeated enables.
        button.onClick.RemoveListener(OnButtonClick);
        button.onClick.AddListener(OnButtonClick);
    }
    void Start()
    {

    }

    private void OnButtonClick()
    {
        // Without an SfxHelper the click is silent and nothing fails.
        if (SfxHelper.Instance != null)
        {
            SfxHelper.Instance.PlaySfx(sfxName, volume);
        }
    }
}
