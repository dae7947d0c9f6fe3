/*
 * Moves the camera to follow two players. Each physics step it centers horizontally between them
 * and tracks the lower player vertically plus an offset, smoothing both axes. It also keeps the
 * camera from dropping far below a smoothed landing height and can add a timed shake. Update waits
 * for the first touch that is not over UI, then switches the game to playing and frees both
 * players' rigidbodies; FixedUpdate does nothing until that happens. Start records offsets and the
 * starting pose from the initial positions, and Reset restores that pose. The CheckPointInCamera
 * overloads test boxes against a frustum recomputed on every call.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraScript : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake claims this; later ones run Destroy(this), which removes only the
    /// component and leaves their GameObject.
    /// </summary>
    public static CameraScript instance = null;
    public GameObject[] playerObjects;

    private float YOffset;
    private float lastY;

    private float timer;
    public float yCap = 50f;

    /// <summary>
    /// Overwritten with newYpos on every FixedUpdate after start, so MaxValue only holds before the
    /// first step.
    /// </summary>
    private float lowestY = float.MaxValue;
    private float xOffset;

    private float shakeIntesity;
    private Vector2 shakeSize;
    private float shakeTimer;
    private Vector3 shakeOffset;
    private Transform deathCameraTarget;

    public Camera m_cam;

    // variables for ease in and out transition
    private Vector3 vel;
    private float defaultOrthoSize;

    private Vector3 lastPos;

    private bool xSmooth, ySmooth;
    private bool hasStarted;
    private float defaultPlayerDist;
    private float defaultYOffset;
    public float dannysYOffsetMagic;
    private Plane[] frustumPlanes;
    private Bounds boundsCache;
    private Vector3 startPos;

    public Vector3 landPos;
    private Vector3 landPosSmoothed;
    Rect onGuiRect = new Rect ( 0, 100, 400, 200 );

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        } else
        {
            Destroy(this);
        }
    }

    public void ToggleXsmooth ()
    {
        xSmooth = !xSmooth;
    }

    public void ToggleYSmooth ()
    {
        ySmooth = !ySmooth;
    }

    void Start()
    {
        boundsCache = new Bounds ( Vector3.zero, Vector3.one );
        m_cam = GetComponent<Camera>();

        // Start needs playerObjects to already hold at least two slots from the inspector and
        // PlayerController.instance to exist; the slots are then overwritten.
        playerObjects[0] = PlayerController.instance.Players[0].gameObject;
        playerObjects[1] = PlayerController.instance.Players[1].gameObject;

        // The inspector value is added to the lower player's y to give the vertical target.
        YOffset = dannysYOffsetMagic;
        lastY = transform.position.y + dannysYOffsetMagic;

        // Camera x minus the leftmost player x. With the camera at 5 and players at 0 and 4,
        // xOffset is 5, so the later target is midpoint 2 plus 5, which is 7.
        xOffset = transform.position.x - Mathf.Min (playerObjects[0].transform.position.x, playerObjects[1].transform.position.x);

        defaultOrthoSize = m_cam.orthographicSize;

        defaultPlayerDist = playerObjects[0].transform.position.x - playerObjects[1].transform.position.x;
        defaultPlayerDist = Mathf.Abs ( defaultPlayerDist );

        lastPos = transform.position;

        defaultYOffset = playerObjects[0].transform.position.y - playerObjects[1].transform.position.y;
        defaultYOffset = Mathf.Abs ( defaultYOffset );

        Application.targetFrameRate = 60;
        startPos = transform.position;
    }

    /// <summary>
    /// hasStarted goes back to false, so FixedUpdate stops moving the camera until another touch
    /// begins.
    /// </summary>
    public void Reset ()
    {
        transform.position = startPos;
        lastPos = startPos;
        lastY = startPos.y;
        vel = Vector3.zero;
        hasStarted = false;
    }

    // Update is called once per frame
    void Update()
    {
        if ( GameController.currentState == GameStates.EOR || GameController.currentState == GameStates.MAIN_MENU ) {
            return;
        }

        if ( GameController.InputConsumed == false ) {
            if ( Input.touchCount > 0 ) {
                if ( !EventSystem.current.IsPointerOverGameObject ( Input.GetTouch ( 0 ).fingerId ) ) {
                    // Only a touch that is just beginning starts the game, and hasStarted makes
                    // this happen once per run.
                    if ( Input.GetTouch ( 0 ).phase == TouchPhase.Began && hasStarted == false ) {
                        GameController.currentState = GameStates.PLAYING;
                        playerObjects[0].GetComponent<Rigidbody2D>().isKinematic = false;
                        playerObjects[1].GetComponent<Rigidbody2D> ().isKinematic = false;
                        hasStarted = true;
                    }
                }
            }
        }
    }

    void FixedUpdate ()
    {
        float x = Vector2.Distance ( playerObjects[0].transform.position, playerObjects[1].transform.position ) - PlayerController.instance.ropeLen;
        if ( x > 0.0f )
            x *= 0.5f;

        if ( GameController.currentState == GameStates.EOR || GameController.currentState == GameStates.MAIN_MENU ) {
            return;
        }

        if ( hasStarted == false ) {
            return;
        }

        // Counts time since the vertical target last changed; it is reset at the end of
        // FixedUpdate.
        timer += Time.deltaTime;

        leftMostPlayer = playerObjects[0].transform.position.x < playerObjects[1].transform.position.x ? playerObjects[0].transform : playerObjects[1].transform;
        // Midpoint of the two players. For x values 2 and 6 it is 2 + 4 * 0.5 = 4, before xOffset
        // is added.
        newXPos = leftMostPlayer.transform.position.x + Mathf.Abs ( playerObjects[0].transform.position.x - playerObjects[1].transform.position.x ) * 0.5f;
        newXPos += xOffset;

        bottomMostPlayer = playerObjects[0].transform.position.y < playerObjects[1].transform.position.y ? playerObjects[0].transform : playerObjects[1].transform;
        newYpos = YOffset + bottomMostPlayer.position.y;

        lowestY = newYpos;

        Vector3 pos = transform.position;

        // Smoothing starts from lastPos rather than the live transform. SmoothDamp eases over
        // about 0.2s, while MoveTowards moves at a steady rate of at most 100 units per second.
        if ( xSmooth ) {
            pos.x = Mathf.SmoothDamp(lastPos.x, newXPos, ref vel.x, 0.2f);
        } else {
            pos.x = Mathf.MoveTowards ( lastPos.x, newXPos, 100f * Time.deltaTime);
        }

        pos.y = Mathf.SmoothDamp(lastPos.y, lowestY, ref vel.y, 0.5f);

        landPosSmoothed = Vector3.Lerp ( landPosSmoothed, landPos, Time.deltaTime * 3f );
        // landPosSmoothed eases toward landPos at a rate of 3 * deltaTime, and the camera may sit
        // at most one unit below it.
        pos.y = Mathf.Clamp ( pos.y, landPosSmoothed.y - 1f, 9000 );
        
        shakeTimer -= Time.deltaTime;
        // Each step moves the offset toward a random point inside an ellipse of shakeSize, by at
        // most shakeIntesity. It is added after the clamp, so the shake can push the camera past
        // it.
        if (shakeTimer > 0.0f)
        {
            shakeOffset = Vector2.MoveTowards (shakeOffset, Vector2.Scale(shakeSize, Random.insideUnitCircle), shakeIntesity );
            pos += shakeOffset;
        }

        transform.position = pos;

        // Saved after the shake is applied, so the shake offset carries into the next step's
        // smoothing.
        lastPos = transform.position;

        float projPos = transform.position.x;

        if (projPos < leftMostPlayer.position.x + xOffset)
        {
            projPos += 10f * Time.deltaTime;
        }

        if ( newYpos != lastY ) {
            timer = 0f;
            lastY = newYpos;
        }
    }

    /// <summary>
    /// Restarts any running shake from a zero offset for time seconds.
    /// </summary>
    public void Shake ( Vector2 a_shakeSize, float a_shakeIntensity, float time )
    {
        shakeSize = a_shakeSize;
        shakeIntesity = a_shakeIntensity;
        shakeTimer = time;
        shakeOffset = Vector2.zero;
    }

    public void DeathCameraTarget ( Transform target )
    {
        deathCameraTarget = target;
    }

    Transform leftMostPlayer;
    Transform bottomMostPlayer;
    float newXPos;
    float newYpos;

    /// <summary>
    /// Tests a unit box centered on the transform and returns true if any part of it touches the
    /// frustum.
    /// </summary>
    public bool CheckPointInCamera ( Transform point )
    {
        // Frustum planes need to be re-calculated upon move/rotation change
        frustumPlanes = GeometryUtility.CalculateFrustumPlanes ( m_cam );

        boundsCache.center = point.position;
        boundsCache.size = Vector3.one;
        if ( GeometryUtility.TestPlanesAABB ( frustumPlanes, boundsCache ) ) {
            return true;
        }

        return false;
    }

    public bool CheckPointInCamera ( Vector3 position, Vector3 size )
    {
        // Frustum planes need to be re-calculated upon move/rotation change
        frustumPlanes = GeometryUtility.CalculateFrustumPlanes ( m_cam ); // we could use a cached frustum and this may have a performance impact

        boundsCache.center = position;
        // This overload resizes the shared bounds; the Transform overload sets it back to a unit box.
        boundsCache.size = size;
        if ( GeometryUtility.TestPlanesAABB ( frustumPlanes, boundsCache ) ) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the caller's bounds as given and leaves the shared boundsCache untouched.
    /// </summary>
    public bool CheckPointInCamera ( Bounds bounds )
    {
        frustumPlanes = GeometryUtility.CalculateFrustumPlanes ( m_cam ); // we could use a cached frustum and this may have a performance impact

        if ( GeometryUtility.TestPlanesAABB ( frustumPlanes, bounds ) ) {
            return true;
        }

        return false;
    }
}
