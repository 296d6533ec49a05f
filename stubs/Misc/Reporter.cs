// Stand-in for the Reporter in-game log viewer plug-in. Not the real thing: an empty component that the
// game only shows and hides.
using UnityEngine;

public class Reporter : MonoBehaviour
{
}
