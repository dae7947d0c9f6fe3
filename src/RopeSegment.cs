using UnityEngine;

/// <summary>
/// A segment of the rope. disableSegmentsHack is set once the rope has come loose, so it does so
/// once a round; the segments of each new scene clear it.
/// </summary>
public class RopeSegment : MonoBehaviour
{
    public static bool disableSegmentsHack;

    private void Awake()
    {
        disableSegmentsHack = false;
    }
}
