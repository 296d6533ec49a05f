using UnityEngine;

/// <summary>
/// The ground shadow under the hero, the pet or an enemy. Rarer monsters get a wider shadow.
/// </summary>
public class CharShadow : MonoBehaviour {
    private float factor = 1f;

    /// <summary>
    /// Shadow size against its normal size, applied to the scale at once, e.g. 1.5 makes it half
    /// as large again.
    /// </summary>
    public float scaleFactor {
        get {
            return factor;
        }
        set {
            factor = value;
            transform.localScale = new Vector3(value, value, 1f);
        }
    }
}
