using UnityEngine;

/// <summary>
/// Cleans up its platform once, when it is left of the camera and out of its view.
/// </summary>
public class PlatformDistanceDeleter : MonoBehaviour
{
    public GroundScorer scorer;

    private Collider2D col;
    private bool cleaned;

    void Start()
    {
        col = scorer.GetComponentInChildren<Collider2D>();
    }

    void Update()
    {
        if (cleaned)
            return;

        // The right edge has to be behind the camera's centre, so platforms ahead are never taken.
        Bounds bounds = col.bounds;
        if (bounds.max.x < CameraScript.instance.transform.position.x && !CameraScript.instance.CheckPointInCamera(bounds))
        {
            cleaned = true;
            scorer.Cleanup();
        }
    }
}
