/*
 * Shows a glow image only while the button is in its pressed state, and hides it in the normal,
 * highlighted and disabled states.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LimitBreakButtonScript : MonoBehaviour
{

    public Image buttonImage;
    public Image glowEffect;
    
    public void OnNormalState()
    {
        glowEffect.gameObject.SetActive(false);
    }
    public void OnPressedState()
    {
        glowEffect.gameObject.SetActive(true);
    }
    public void OnHighlightedState()
    {
        glowEffect.gameObject.SetActive(false);
    }
    public void OnDisableState()
    {
        glowEffect.gameObject.SetActive(false);
    }


}
