/*
 * Each time the object is enabled, sends a music command to BGMHelper.Instance: PLAY fades in
 * bgmName, or the default track when bgmName is empty; STOP fades the music out.
 */
using UnityEngine;

public class BGMPlayer : MonoBehaviour
{
    public BGMState bgmState;
    public string bgmName = string.Empty;

    void OnEnable()
    {
        switch (bgmState)
        {
            case BGMState.PLAY:
                if (bgmName.Equals(string.Empty))
                {
                    BGMHelper.Instance.PlayDefaultBGM();
                }
                else
                {
                    BGMHelper.Instance.PlayBGM(bgmName);
                }
                break;
            case BGMState.STOP:
                BGMHelper.Instance.StopBGM();
                break;

        }
    }
}
