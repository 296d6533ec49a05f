/*
 * Enables the Button component only when GameData reports debug mode; without GameData the
 * component keeps its scene setting.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class DebugButtonActivator : MonoBehaviour
{
    private Button button;

    void Awake()
    {
        button = GetComponent<Button>();
    }
    void Start()
    {
        if (GameData.Instance != null)
        {
            button.enabled = GameData.Instance.isDebug;
        }

    }
    void Update()
    {

    }
}
