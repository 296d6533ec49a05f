/*
 * On the frame Escape goes down, quits the application or asks SceneSwitcher.Instance to load
 * levelName, depending on backResponse.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackResponder : MonoBehaviour
{
    public BackResponses backResponse;

    public string levelName;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch (backResponse)
            {
                case BackResponses.QUIT:
                    Application.Quit();
                    break;
                case BackResponses.GOTO_LEVEL:
                    SceneSwitcher.Instance.SwitchScene(levelName);
                    break;
            }
        }
    }
}
