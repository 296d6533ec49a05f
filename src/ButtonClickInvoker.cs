/*
 * Lets keyboard keys press the Button on this GameObject: if assignedKeyCode or any of
 * secondaryKeycodes went down this frame, its onClick listeners run.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonClickInvoker : MonoBehaviour
{
    private Button button;
    public KeyCode assignedKeyCode;
    public KeyCode[] secondaryKeycodes;
    void Start()
    {
        button = GetComponent<Button>();
    }
    void Update()
    {
        bool isPressed = Input.GetKeyDown(assignedKeyCode);
        if (secondaryKeycodes != null && secondaryKeycodes.Length > 0)
        {
            foreach (var key in secondaryKeycodes)
            {
                isPressed = isPressed || Input.GetKeyDown(key);
            }
        }


        // Non-interactable buttons ignore keys as they ignore clicks; `button` is fetched in
        // Start, so this needs Start to have run.
        if (button.interactable && isPressed)
        {
            button.onClick.Invoke();
        }
    }
}
