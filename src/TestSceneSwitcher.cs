/*
 * Loads the map scene additively, keeping currently loaded scenes open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestSceneSwitcher : MonoBehaviour
{
    public void SwitchToMap(){
        SceneManager.LoadScene("map",LoadSceneMode.Additive);
    }
}
