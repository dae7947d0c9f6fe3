/*
 * Drives one of two player characters that take turns jumping across ground blocks, each linked to
 * the other through otherPlayerObject. Update samples touch, mouse and space input, checks for
 * ground with a box cast and starts a jump when this character holds the turn. Jump then moves the
 * body kinematically along a stretched keyframe curve each frame. Stop only raises shouldStop, and
 * FixedUpdate consumes it to return the body to physics, apply a release velocity and hand the
 * turn to the partner. Collision callbacks score landings, show emoji reactions and handle side
 * hits, while static fields carry tuning values, block progress and streaks shared by both
 * characters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using MoreMountains.NiceVibrations;

/// <summary>
/// Two instances are expected per scene, each pointing at the other; many methods write flags on
/// the partner as well as on themselves.
/// </summary>
public class PlayerObject : MonoBehaviour
{
    public static float firstHoldTime;
    public static Vector2 firstVelocityAmount;
    public static float secondHoldTime;
    public static Vector2 secondVelocityAmount;
    public static float finalHoldTime;
    public static Vector2 finalVelocityAmount;
    public static Vector2 impulse;
    /// <summary>
    /// Length of a jump in timer units; code ends a jump early by setting timer to this value.
    /// </summary>
    public static float JumpTime;
    public static float impulseForce;
    public static float velocityPerFrame;
    /// <summary>
    /// Written to PlayerPrefs by Reset.
    /// </summary>
    public static float pullDistance;
    public static Vector2 forceDirection;
    public static Vector2 impulseDirection;
    /// <summary>
    /// Applied to the rigidbody in Start, together with playerMass.
    /// </summary>
    public static float gravityModifier;
    public static float playerMass;
    public static AnimationCurve xCurve;
    public static AnimationCurve yCurve;
    /// <summary>
    /// Downward speed given on release; FixedUpdate multiplies it by the jump's stretch factor.
    /// </summary>
    public static float releaseDropSpeed;
    /// <summary>
    /// Fraction of the kinematic horizontal speed kept when the body returns to physics.
    /// </summary>
    public static float releaseXVelocityMaintain;
    public static int score = 0;
    /// <summary>
    /// Fractions of the collider's half width: a landing whose contact centre sits further
    /// off-centre than 0.5 tips over, and one beyond 0.25 only shows a worried reaction.
    /// </summary>
    public static float fallDistancePercentage = 0.5f;
    public static float animDistancePercentage = 0.25f;
    public static RecycleStack textPopups = new RecycleStack();
    public bool grounded;

    /// <summary>
    /// Static pool of wall-hit particle objects shared by both characters.
    /// </summary>
    static RecycleStack wallHitPFX = new RecycleStack();

    Rigidbody2D m_rigidBody;
    /// <summary>
    /// Highest block index reached by either character; block × 100 gives the distance. -1 after
    /// Reset.
    /// </summary>
    public static int lastBlockLanded = -1;
    /// <summary>
    /// Jump progress: 0 makes the next Jump call set up a new jump, and JumpTime or more means no
    /// jump is running.
    /// </summary>
    float timer;
    public bool myTurn;
    Vector3 lastPos = Vector3.zero;
    Vector3 jumpStartPos = Vector3.zero;
    public float deathHeight;
    public PlayerObject otherPlayerObject;
    public bool hasJumped;
    public ParticleSystem turnPFX;
    /// <summary>
    /// Time spent touching something with no upward contact normal; past 0.75 s the character
    /// counts as stuck.
    /// </summary>
    float collisionTimer;
    public Animator m_anim;
    bool isDead;
    /// <summary>
    /// Block index of this character's own last scored landing, compared with the shared
    /// lastBlockLanded to detect leapfrogs.
    /// </summary>
    public int myLastBlock = -1;
    bool fixedUpdateJump;
    /// <summary>
    /// 1 or 2; picks sounds, colours, models and trails, and only player 1 triggers the flash, rope
    /// hiding and vibration on death.
    /// </summary>
    public int playerID = 1;
    public AnimationCurve currentJumpCurve;

    [HideInInspector]
    public Vector3 currentVelocity;
    public bool isGrounded { get { return grounded; } }
    public ParticleSystem landingPFX;
    bool deathSequence;
    CameraScript m_cam;
    /// <summary>
    /// Set on this character when the partner releases its jump; a landing with the button still
    /// held then chains straight into a jump.
    /// </summary>
    bool hasReleasedTouch;

    public Animator worldSpaceUIAnimator;
    /// <summary>
    /// Countdown in scaled time after a death before the round can end; static, so both characters
    /// decrement the same value.
    /// </summary>
    static float reloadDelay = 0.5f;
    /// <summary>
    /// Set by Reset to halt Update on both characters until the next Start clears it.
    /// </summary>
    static bool resetting = false;
    bool landedCenter;
    /// <summary>
    /// One unit below the height of the last scored landing; dropping below it starts the death
    /// camera and slow motion.
    /// </summary>
    public float prevPlatformY;
    bool leapFrog;
    static int consecutiveLeapFrogs = 0;
    static int doubleTapJumps = 0;
    Collider2D m_collider;
    /// <summary>
    /// Input flags refreshed together in Update; inputUp is computed before the other two, so it
    /// reads their values from the previous refresh.
    /// </summary>
    bool inputDown;
    bool inputUp;
    bool inputPersist;
    public GameObject worldSpacePopupUIContainer;
    static GameObject worldSpacePopupContainerInstance;
    public GameObject characterArt;
    /// <summary>
    /// Time since this character last left a Ground collider.
    /// </summary>
    float collisionFreeTime;
    GameObject trailObject;
    public bool isJumping;
    bool shouldCry;

    private void Awake()
    {
        m_rigidBody = GetComponent<Rigidbody2D>();
        // The trail must exist as a child here, because SwapSkin reads its local position.
        trailObject = GetComponentInChildren<PigeonCoopToolkit.Effects.Trails.SmoothTrail>().gameObject;
        MMVibrationManager.iOSInitializeHaptics();
    }

    // Use this for initialization
    void Start()
    {
        // Apply the shared tuning values before the first physics step.
        m_rigidBody.gravityScale = gravityModifier;
        m_rigidBody.mass = playerMass;
        m_anim = characterArt.GetComponent<Animator>();
        if (m_anim == null) m_anim = characterArt.GetComponentInChildren<Animator>();
        m_cam = Camera.main.GetComponent<CameraScript>();
        m_collider = GetComponent<Collider2D>();
        GameObject[] temp = new GameObject[10];
        GameObject[] temp2 = new GameObject[10];

        // The pool is static, so its contents outlive a single instance; only the instance that
        // begins with the turn clears it.
        if (myTurn)
            wallHitPFX.Clear();

        // Drawing ten objects before returning any makes the pool hold ten copies at once, so
        // later wall hits draw from it.
        for (int i = 0; i < 10; i++)
        {
            temp[i] = wallHitPFX.RetrieveOrCreate(landingPFX.gameObject);
        }
        for (int i = 0; i < 10; i++)
        {
            wallHitPFX.Recycle(temp[i]);
        }

        if (GameController.CheckpointSystem)
        {
            // Each checkpoint is worth ten blocks and each block 100 points, e.g. checkpoint 3
            // gives block 30 and score 3000.
            lastBlockLanded = PlayerPrefs.GetInt("CheckPoint") * 10;
            PlayerController.instance.score = lastBlockLanded * 100;
        }
        else
        {
            lastBlockLanded = 0;
        }

        // These statics keep their values from the previous round, so they are cleared here.
        resetting = false;
        reloadDelay = 0.5f;
        // The camera cap only ever rises; it sits 0.75 × orthographic size × 16/9 below the
        // character, e.g. about 6.67 units for size 5.
        m_cam.yCap = Mathf.Max(m_cam.yCap, transform.position.y - m_cam.GetComponent<Camera>().orthographicSize * 0.75f * 16f / 9f);
        myEmojiHandler = GetComponentInChildren<EmojiHandler>();
        // Streaks are static, so each round starts them again from zero.
        consecutiveLeapFrogs = 0;
        doubleTapJumps = 0;
    }

    public void Reset()
    {
        // Store the best distance as blocks × 100 only when it beats the saved value.
        if (lastBlockLanded * 100 > PlayerPrefs.GetInt("Distance"))
        {
            PlayerPrefs.SetInt("Distance", lastBlockLanded * 100);
        }
        PlayerPrefs.SetFloat("PullDistance", pullDistance);
        PlayerPrefs.Save();

        if (playerID == 1)
        {
            AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().death);
        }
        else
        {
            AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().death2);
        }

        // -1 marks that no block has been landed this round.
        lastBlockLanded = -1;
        reloadDelay = 0.5f;
        GameController.currentState = GameStates.SOR;
        UIHandler.instance.UpdateUI();
        resetting = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing runs while paused or after Reset until the scene starts again.
        if (GameController.PAUSE || resetting)
            return;

        // Because && binds tighter than ||, flags are refreshed while an unconsumed touch is down
        // outside UI, or on any frame a touch ends or is cancelled, so a release over UI still
        // registers; otherwise the three flags keep their previous values.
        if (!GameController.InputConsumed &&
        Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
        && !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)
        || Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled))
        {
            // When the previous refresh recorded a press or hold and the mouse reports nothing
            // this frame, release is assumed; otherwise release needs a touch that ended or was
            // cancelled, or, on mobile, no touches left while a hold was recorded.
            inputUp = Input.GetKeyUp(KeyCode.Space) || Input.GetMouseButtonUp(0) ||
                (Input.GetMouseButtonUp(0) || Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || !inputPersist && !inputDown ?
                    Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(0).phase == TouchPhase.Ended) ||
                    (Input.touchCount == 0 && Application.isMobilePlatform && inputPersist)
                    : true);
            inputDown = Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
            inputPersist = Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0) ||
                (Input.touchCount > 0 ?
                    Input.GetTouch(0).phase == TouchPhase.Began ||
                        Input.GetTouch(0).phase == TouchPhase.Moved ||
                        Input.GetTouch(0).phase == TouchPhase.Stationary
                    : false);
        }

        // deathSequence latches so the death camera and slow motion start once per fall; challenge
        // mode skips the camera change.
        if (transform.position.y < prevPlatformY && !deathSequence)
        {
            if (ChallengeModePrefab.inst == null)
            {
                m_cam.DeathCameraTarget(transform);
                StartCoroutine("SlowDownTime");
            }
            deathSequence = true;

            if (!hasJumped && !otherPlayerObject.grounded)
            {
                shouldCry = true;
            }
        }

        // Below deathHeight the countdown runs, and instDie on both characters makes the pair die
        // together only once.
        if (transform.position.y < deathHeight && !resetting)
        {
            reloadDelay -= Time.deltaTime;
            if (!instDie)
            {
                Die();
                otherPlayerObject.Die();
                instDie = true;
                otherPlayerObject.instDie = true;
            }
        }
        else if(instDie && !resetting)
        {
            reloadDelay -= Time.deltaTime;
        }

        // Touching the Death layer during play kills both characters at once, with no countdown.
        if(m_collider.IsTouchingLayers(1 << LayerMask.NameToLayer("Death")) && GameController.currentState == GameStates.PLAYING && !instDie)
        {
            Die();
            otherPlayerObject.Die();
            instDie = true;
            otherPlayerObject.instDie = true;
        }

        // Once the countdown passes zero the round shows its end state, and the next press hands
        // control to the game controller and stops this character.
        if (reloadDelay < 0 && !resetting)
        {
            GameController.currentState = GameStates.EOR;
            UIHandler.instance.UpdateUI();
            if (inputDown)
            {
                TenjinManager.DeathMilstones();
                GameController.instance.Die();
                isDead = true;
            }
        }
        // A dead character does no ground checks, input handling or jumping.
        if (isDead)
        {
            return;
        }

        // The box starts 0.5 above the pivot, is 95% of the collider's width and 0.25 tall, and
        // sweeps 1.5 down against the Ground layer only.
        RaycastHit2D hit = Physics2D.BoxCast(transform.position + Vector3.up * 0.5f, new Vector2(m_collider.bounds.size.x * 0.95f, 0.25f), 0, -Vector3.up, 1.5f, 1 << LayerMask.NameToLayer("Ground"));
        Debug.DrawLine(transform.position, transform.position + (-transform.up) * 0.5f, Color.magenta);
        // Grounding comes only from a mostly upward normal (y over 0.5) and never while a jump is
        // pending or running.
        if (!hasJumped && hit && !grounded)
        {
            if (hit.normal.y > 0.5f && !isJumping)
            {
                grounded = true;
            }
        }
        if(!hit)
        {
            grounded = false;
        }

        if (!hasJumped && !hit && !isJumping)
        {
            if (otherPlayerObject.isJumping || otherPlayerObject.hasJumped)
            {
                if (grounded)
                {
                    myEmojiHandler.DrawEmojis("Shock");
                }
            }
        }

        // The waiting character cries on a pull frame while its partner is airborne.
        if (!hasJumped && grounded)
        {
            if (otherPlayerObject.isJumping || otherPlayerObject.hasJumped)
            {
                if (PlayerController.instance.pullFrame)
                {
                    myEmojiHandler.DrawEmojis("Crying");
                }
            }

        }
        // While airborne in the Jumping state, ground within five units along the velocity starts
        // the landing animation early; its speed grows with velocity, e.g. speed 20 gives 1.2.
        if (!grounded && m_anim && !m_anim.GetBool("Landing"))
        {
            if (m_anim.GetCurrentAnimatorStateInfo(0).IsName("Jumping"))
            {
                RaycastHit2D jumpHit = Physics2D.Raycast(transform.position + Vector3.up * 1.5f, m_rigidBody.velocity.normalized, 5f, 1 << LayerMask.NameToLayer("Ground"));
                if (jumpHit)
                {
                    m_anim.SetTrigger("Landing");
                    m_anim.SetBool("Jump", false);
                    m_anim.SetFloat("AnimSpeed", 1f + m_rigidBody.velocity.magnitude / 100);
                }
            }
        }

        Debug.DrawLine(transform.position + Vector3.up * 1.5f, transform.position + Vector3.up * 1.5f + Vector3.right * (GroundSpawner.instance.currentGap + 1), Color.red);

        // A press here only marks the jump; movement starts through Jump later in the same frame.
        if (!hasJumped && grounded && myTurn)
        {
            if (inputDown)
            {
                hasJumped = true;
                m_rigidBody.freezeRotation = false;

                // Jumping while the partner is still airborne extends a shared streak, which shows
                // Fire once when it reaches exactly five; a jump from a grounded partner resets
                // it.
                if (!otherPlayerObject.isGrounded)
                {
                    ++doubleTapJumps;
                    if (doubleTapJumps == 5)
                    {
                        myEmojiHandler.DrawEmojis("Fire", otherPlayerObject.myEmojiHandler);
                    }
                }
                else
                {
                    doubleTapJumps = 0;
                }


                if (m_anim)
                {
                    m_anim.SetBool("Jump", true);
                    m_anim.SetFloat("AnimSpeed", 1);
                }
                hasReleasedTouch = false;
            }
        }

        // Jump runs each frame while the button is held or on the release frame; the shouldStop
        // clause keeps it running until FixedUpdate consumes the stop.
        if (myTurn && hasJumped && (inputPersist || inputUp) || shouldStop)
        {
            Jump(velocityPerFrame);
        }

        // Releasing ends the jump early; the partner's hasReleasedTouch is set so that its own
        // landing can chain into a jump.
        if (inputUp && myTurn && hasJumped)
        {
            Stop();
            m_rigidBody.isKinematic = false;
            otherPlayerObject.hasReleasedTouch = true;
        }

        // While airborne, holding and barely spinning, the body turns back upright at 360 degrees
        // per second.
        if (!grounded && hasJumped && m_rigidBody.angularVelocity < 1 && myTurn && inputPersist)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.identity, 360 * Time.deltaTime);
        }

        collisionFreeTime += Time.deltaTime;
    }

    /// <summary>
    /// Stops the body, hides the art and trail and plays death effects; it runs on both characters,
    /// so player 1 alone does the shared flash, rope hiding and vibration.
    /// </summary>
    public void Die()
    {
        PlayerController.instance.enabled = false;
        characterArt.SetActive(false);
        m_rigidBody.velocity = Vector2.zero;
        m_rigidBody.bodyType = RigidbodyType2D.Static;
        m_rigidBody.isKinematic = true;
        turnPFX.gameObject.SetActive(false);
        trailObject.gameObject.SetActive(false);
        AudioController.Play("Jungle_Death");

        if (playerID == 1)
        {
            WhiteFlash.instance.Flash();
            Rope.instance.HideRope();

            HapticController.inst.DeathViberate();
        }

        if (deathPFX != null)
        {
            ParticleSystem deathPFXPS = deathPFX.GetComponent<ParticleSystem>();
            PFXRecolour deathPFXRec = deathPFX.GetComponent<PFXRecolour>();

            Color[] colors;

            if (playerID == 1)
            {
                // Only the first two colours of the skin's player palette are passed to the
                // recolour.
                colors = PlayerController.instance.skinInfo[PlayerController.currentSkin].player1Color;
            }
            else
            {
                colors = PlayerController.instance.skinInfo[PlayerController.currentSkin].player2Color;
            }

            deathPFXRec.SetColours(colors[0], colors[1]);

            deathPFXRec.Recolour(deathPFXPS);
            deathPFXPS.Play();
        }

        isDead = true;
    }

    /// <summary>
    /// Moves the body straight to a point on the jump curve measured from the start position,
    /// advancing timer each call; it does nothing once timer reaches JumpTime.
    /// </summary>
    public void Jump(float a_velocity)
    {
        if (timer < JumpTime)
        {
            float multiplier = 1;
            if (timer == 0)
            {
                // Kinematic so physics does not fight the direct position writes that follow.
                m_rigidBody.isKinematic = true;
                lastPos = transform.position;


                if (playerID == 1)
                {
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().jump);
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().exert);
                }
                else
                {
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().jump2);
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().exert2);
                }


                jumpStartPos = transform.position;
                jumpStartDifference = 1;
                currentJumpCurve = PlayerVars.instance.jumpCurve;

                // A jumper behind its partner stretches the curve by the gap, e.g. partner 2 units
                // ahead and last key at time 4 give multiplier 1.5, so all key times and values
                // grow by 1.5.
                if (transform.position.x < otherPlayerObject.transform.position.x)
                {
                    float otherDiff = Mathf.Abs(transform.position.x - otherPlayerObject.transform.position.x);
                    int countKeys = currentJumpCurve.length;

                    multiplier = 1 + otherDiff / currentJumpCurve.keys[currentJumpCurve.length - 1].time;
                    jumpStartDifference = multiplier;

                    Keyframe[] kfs = new Keyframe[countKeys];
                    for (int i = 0; i < countKeys; ++i)
                    {
                        // Scaling time and value by the same factor leaves every slope unchanged,
                        // so the original tangents still fit.
                        kfs[i] = new Keyframe(currentJumpCurve.keys[i].time * multiplier,
                            currentJumpCurve.keys[i].value * multiplier,
                            currentJumpCurve.keys[i].inTangent, currentJumpCurve.keys[i].outTangent);
                    }
                    currentJumpCurve = new AnimationCurve(kfs);
                }
            }

            // jumpSpeed gives progress per 60 fps frame, so the step scales with frame time, e.g.
            // value 1 at 30 fps adds about 2.
            timer += (PlayerVars.instance.jumpSpeed.Evaluate(timer) / 0.01666f) * Time.deltaTime;

            // Progress maps onto the curve's x range, and that x is also the horizontal offset
            // from the start.
            float animatingTimer = currentJumpCurve.keys[currentJumpCurve.length - 1].time * (timer / JumpTime);
            // Dividing height by the stretch undoes the value scaling, so a stretched jump goes
            // further but no higher.
            multiplier = currentJumpCurve.keys[currentJumpCurve.length - 1].time / PlayerVars.instance.jumpCurve.keys[PlayerVars.instance.jumpCurve.length - 1].time;

            Vector3 writePos = new Vector3(jumpStartPos.x + animatingTimer, jumpStartPos.y +
                currentJumpCurve.Evaluate(animatingTimer) / multiplier, 0);

            Vector2 norm = (writePos - (lastPos)).normalized;
            // The ray runs from just above the last position toward the target, lengthened by the
            // collider extents; a solid ground hit places the body just short of the surface and
            // ends the jump.
            RaycastHit2D hit = Physics2D.Raycast(lastPos + new Vector3(0, 0.25f, 0), norm, Vector3.Distance(lastPos, writePos + Vector3.Scale(norm, m_collider.bounds.extents)), 1 << LayerMask.NameToLayer("Ground"));
            if (hit && !hit.collider.isTrigger)
            {
                writePos.x = hit.point.x - m_collider.bounds.extents.x;
                timer = JumpTime;
            }

            Vector3 v = lastPos;
            Debug.DrawLine(transform.position, writePos, new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f)), 60);
            // A step limit of 100 lets the body reach the target in one move unless the step is
            // longer than that.
            transform.position = Vector3.MoveTowards(lastPos, writePos, 100);
            // Velocity is the position change this frame divided by frame time, used later as the
            // release velocity.
            currentVelocity = v;
            currentVelocity -= transform.position;
            currentVelocity = -currentVelocity;
            currentVelocity /= Time.deltaTime;

            lastPos = transform.position;
            isJumping = true;
            if (grounded)
            {
                grounded = false;
            }
            // A finished jump requests the handover that FixedUpdate carries out.
            if (timer >= JumpTime)
            {
                Stop();
            }
        }
    }

    /// <summary>
    /// Applies a pending stop in the physics step: the body leaves kinematic mode at its moved
    /// position and the turn passes to the partner.
    /// </summary>
    private void FixedUpdate()
    {
        if (shouldStop)
        {
            m_rigidBody.isKinematic = false;
            m_rigidBody.position = transform.position;

            if (!isGrounded)
            {
                // Example: x speed 10, keep 0.5, stretch 1.5 and drop 4 give velocity (7.5, -6);
                // the stretch never counts below 1.
                m_rigidBody.velocity = new Vector2(currentVelocity.x * releaseXVelocityMaintain * Mathf.Max(1, jumpStartDifference), -releaseDropSpeed * Mathf.Max(1, jumpStartDifference));
                currentVelocity = Vector2.zero;
            }
            myTurn = false;
            otherPlayerObject.myTurn = true;
            otherPlayerObject.turnPFX.gameObject.SetActive(true);
            otherPlayerObject.turnPFX.Play();
            turnPFX.gameObject.SetActive(false);
            turnPFX.Play();
            otherPlayerObject.hasJumped = false;

            // Timer at JumpTime blocks further Jump calls here, while the partner's 0 makes its
            // next Jump set up fresh.
            timer = JumpTime;
            otherPlayerObject.timer = 0;

            isJumping = false;
            shouldStop = false;
        }
    }

    /// <summary>
    /// Only flags the stop, so rigidbody changes happen in FixedUpdate instead of mid-frame.
    /// </summary>
    public void Stop()
    {
        shouldStop = true;
    }

    /// <summary>
    /// Replaces the character art with the current skin's model for this player, keeping the old
    /// local position and rotation; each player gets its own copy of the animator controller.
    /// </summary>
    public void SwapSkin()
    {
        Vector3 artPosition = characterArt.transform.localPosition;
        Quaternion artRotation = characterArt.transform.localRotation;
        Destroy(characterArt);
        GameSkin skin = PlayerController.instance.skinInfo[PlayerController.currentSkin];

        if (playerID == 1)
        {
            characterArt = Instantiate(skin.player1Model);
        }
        if (playerID == 2)
        {
            characterArt = Instantiate(skin.player2Model);
        }
        characterArt.transform.SetParent(transform);
        characterArt.transform.localPosition = artPosition;
        characterArt.transform.localRotation = artRotation;

        if (playerID == 1)
        {
            characterArt.GetComponentInChildren<Animator>().runtimeAnimatorController = Instantiate(skin.playerAnimatorController);
        }
        if (playerID == 2)
        {
            characterArt.GetComponentInChildren<Animator>().runtimeAnimatorController = Instantiate(skin.playerAnimatorController2);
        }

        m_anim = characterArt.GetComponent<Animator>();
        if (m_anim == null) m_anim = characterArt.GetComponentInChildren<Animator>();

        // The trail's local position is read before the old trail may be destroyed, and is applied
        // to whichever trail remains.
        Vector3 trailPosition = trailObject.transform.localPosition;
        // The old trail is kept when the skin has none for this player, so the reference stays valid.
        if ((playerID == 1 ? skin.playerTrail : skin.playerTrail2) != null)
        {
            Destroy(trailObject);
        }
        else
        {
            Debug.LogError("ERROR: No playerTrail set for " + skin.name + " character!\n -* Using Previous playerTrail to avoid CRASH! *- ");
        }

        if (playerID == 1)
        {
            if (skin.playerTrail != null)
            {
                trailObject = Instantiate(skin.playerTrail.gameObject, transform);
            }
            else
            {
                Debug.LogError("ERROR: No playerTrail set for " + skin.name + " character!");
            }
            trailObject.transform.localPosition = trailPosition;
        }
        if (playerID == 2)
        {
            if (skin.playerTrail2 != null)
            {
                trailObject = Instantiate(skin.playerTrail2.gameObject, transform);
            }
            else
            {
                Debug.LogError("ERROR: No playerTrail set for " + skin.name + " character!");
            }
            trailObject.transform.localPosition = trailPosition;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.position + Vector3.up * 0.5f, transform.position + Vector3.down * 1);
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.gameObject.layer == LayerMask.NameToLayer("Death"))
        {
            // Hitting the Death layer plays the attack animation on the object that was hit.
            Animator attackAnim = col.transform.GetComponentInChildren<Animator>();
            if (attackAnim != null)
            {
                attackAnim.SetTrigger("Attack");
            }
        }

        // At most two contacts are read; unused slots keep a zero normal, so they never count as
        // ground contacts.
        ContactPoint2D[] contacts = new ContactPoint2D[2];
        col.GetContacts(contacts);

        // An already grounded character ignores further contact handling here.
        if (grounded)
        {
            return;
        }

        if (myTurn && hasJumped)
        {
            // Landing its own jump on top of ground hands the turn over at once instead of waiting
            // for FixedUpdate.
            if (contacts[0].normal.y > 0.5f && !grounded && col.gameObject.layer == LayerMask.NameToLayer("Ground"))
            {
                otherPlayerObject.myTurn = true;
                myTurn = false;
                grounded = true;
                otherPlayerObject.timer = 0;
                timer = JumpTime;
                hasJumped = false;
                turnPFX.Stop();
                turnPFX.gameObject.SetActive(false);
                otherPlayerObject.turnPFX.gameObject.SetActive(true);
                otherPlayerObject.turnPFX.Play();
                collisionTimer = 0;



            }
        }

        // A contact counts as ground when its normal is mostly vertical, upward or downward.
        bool hasGroundContact = false;
        for (int i = 0; i < contacts.Length; ++i)
        {
            if (Mathf.Abs(contacts[i].normal.y) > 0.5f)
            {
                hasGroundContact = true;
            }
        }

        if (hasGroundContact)
        {
            CameraScript.instance.landPos = transform.position;
            // Landing within one unit of a grounded partner shows Hearts.
            if (Mathf.Abs(transform.position.x - otherPlayerObject.transform.position.x) < 1 && otherPlayerObject.isGrounded)
            {
                myEmojiHandler.DrawEmojis("Hearts", otherPlayerObject.myEmojiHandler);
            }

            Vector2 combinedHit;
            combinedHit = new Vector2();

            int hitCount = 0;
            Vector3[] hitPositions = new Vector3[2];

            for (int i = 0; i < contacts.Length; ++i)
            {
                if (Mathf.Abs(contacts[i].normal.y) > 0.5f)
                {
                    hitCount++;
                    combinedHit += contacts[i].point;
                    hitPositions[i] = contacts[i].point;
                }
            }
            // The average point of the vertical contacts gives the landing centre.
            combinedHit /= hitCount;

            int sign = 1;

            if (combinedHit.x < transform.position.x)
            {
                sign *= -1;
            }

            float distance = combinedHit.x - transform.position.x;
            // Offset as a fraction of the collider's half width, e.g. half width 0.5 and offset
            // 0.3 give 0.6, which tips the body over.
            float d = Mathf.Abs(distance / m_collider.bounds.extents.x);

            if (hitCount == 0) d = 0;

            if (d > fallDistancePercentage)
            {
                m_rigidBody.freezeRotation = false;
                myEmojiHandler.DrawEmojis("Poop");
            }
            else if (d > animDistancePercentage)
            {
                // Only a landing with relative speed above √2 locks rotation.
                if (col.relativeVelocity.sqrMagnitude > 2)
                {
                    m_rigidBody.freezeRotation = true;
                }

                if (sign == -1)
                {
                    myEmojiHandler.DrawEmojis("Worried");
                }
                else
                {
                    myEmojiHandler.DrawEmojis("Worried");
                }
            }
            else
            {
                if (col.relativeVelocity.sqrMagnitude > 2)
                {
                    m_rigidBody.freezeRotation = true;
                }
            }

            // Hitting ground mid-jump ends the jump, steps back one frame of relative motion and
            // returns the body to physics.
            if (hasJumped && timer < JumpTime)
            {
                timer = JumpTime;
                transform.position -= (Vector3)col.relativeVelocity * Time.deltaTime;
                m_rigidBody.isKinematic = false;
            }

            // Horizontal speed is dropped so the body does not slide after landing.
            m_rigidBody.velocity = new Vector2(0, m_rigidBody.velocity.y);

            GroundScorer score = col.gameObject.GetComponent<GroundScorer>();
            if (score)
            {
                int temp = lastBlockLanded;
                // temp starts at the shared highest block; when AddScore returns true, temp
                // becomes the new highest block.
                if (score.AddScore(ref temp))
                {
                    // This character's last block being behind the highest one and the new block
                    // beyond it means it passed its partner, e.g. 4, 5, 6; more than ten such
                    // passes in a row shows Frog.
                    if (myLastBlock < lastBlockLanded && temp > lastBlockLanded)
                    {
                        consecutiveLeapFrogs++;
                        if (consecutiveLeapFrogs > 10)
                        {
                            myEmojiHandler.DrawEmojis("Frog");
                        }
                    }

                    // Skipping more than one block shows Glasses.
                    if(temp - lastBlockLanded > 1)
                    {
                        myEmojiHandler.DrawEmojis("Glasses");
                    }

                    if(landedCenter)
                    {
                        myEmojiHandler.DrawEmojis("Smile");
                    }
                    myLastBlock = temp;
                    lastBlockLanded = temp;
                }
                else
                {
                    myLastBlock = temp;
                    consecutiveLeapFrogs = 0;
                }
                // The fall-death line and the camera cap both follow the new landing height.
                prevPlatformY = transform.position.y - 1;
                m_cam.yCap = Mathf.Max(m_cam.yCap, transform.position.y - m_cam.GetComponent<Camera>().orthographicSize * 0.75f * 16 / 9);
            }

            if (playerID == 1)
            {
                AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().land);
            }
            else
            {
                AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().land2);
            }

            // Landing during a fall while the partner is not falling cancels the slow motion and
            // restores time.
            if (deathSequence && !otherPlayerObject.deathSequence)
            {
                m_cam.DeathCameraTarget(null);
                StartCoroutine("ResetTime");
                deathSequence = false;
                otherPlayerObject.myEmojiHandler.DrawEmojis("Muscles");
            }

            // Holding the button on landing after the partner released chains straight into a
            // jump; the return skips the turn check and the grounded flag.
            if (myTurn && !hasJumped && hasReleasedTouch)
            {
                if (Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0))
                {
                    hasJumped = true;
                    hasReleasedTouch = false;

                    if (m_anim)
                    {
                        m_anim.SetBool("Jump", true);
                        m_anim.SetFloat("AnimSpeed", 1);
                    }
                    return;
                }
            }

            if (!myTurn)
            {
                // A non-turn character landing while the partner is airborne and not jumping takes
                // the turn back, and its timer of 0 lets its next Jump start fresh.
                if (contacts[0].normal.y > 0.5f && !grounded && !otherPlayerObject.grounded && !otherPlayerObject.isJumping && col.gameObject.layer == LayerMask.NameToLayer("Ground"))
                {
                    otherPlayerObject.myTurn = false;
                    myTurn = true;
                    grounded = true;
                    timer = 0;
                    hasJumped = false;
                    turnPFX.Play();
                    turnPFX.gameObject.SetActive(true);
                    otherPlayerObject.turnPFX.gameObject.SetActive(false);
                    otherPlayerObject.turnPFX.Stop();
                    collisionTimer = 0;
                    m_rigidBody.isKinematic = false;
                }
            }
            grounded = true;
        }
        else
        {

            // A side or wall hit starts the death camera and slow motion unless a fall is already
            // in progress.
            if (!deathSequence)
            {
                m_cam.DeathCameraTarget(transform);
                StartCoroutine("SlowDownTime");
            }

            // The push follows the contact normal at twice the impact speed, capped at 30 × mass,
            // e.g. speed 10 gives 20.
            m_rigidBody.AddForceAtPosition(contacts[0].normal * Mathf.Min(col.relativeVelocity.magnitude * 2, 30 * m_rigidBody.mass), contacts[0].point, ForceMode2D.Impulse);
            // Only impacts faster than 10 play sounds, spawn the pooled effect and count as a wall
            // hit; each emoji shows once, when the count equals its threshold.
            if (col.relativeVelocity.sqrMagnitude > 100)
            {

                if (playerID == 1)
                {
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().impact);
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().pain);
                }
                else
                {
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().impact2);
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().pain2);
                }
                GameObject temp = wallHitPFX.RetrieveOrCreate(landingPFX.gameObject);
                temp.transform.position = new Vector3(contacts[0].point.x, contacts[0].point.y, transform.position.z);
                temp.transform.rotation = Quaternion.Euler(new Vector3(-180, 0, 0));
                StartCoroutine(RecycleHitPFX(temp, 0.5f));
                ++wallHits;

                if (wallHits == bandaidThreshold)
                {
                    myEmojiHandler.DrawEmojis("BandAid");
                }

                if (wallHits == skullThreshold)
                {
                    myEmojiHandler.DrawEmojis("Skull");
                }
            }

            // A wall hit counts as a fall and restarts the countdown.
            deathSequence = true;
            reloadDelay = 0.5f;
            m_rigidBody.freezeRotation = false;
        }

    }
    [SerializeField]
    private int bandaidThreshold;
    [SerializeField]
    private int skullThreshold;

    void OnCollisionExit2D(Collision2D col)
    {
        if (col.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            collisionFreeTime = 0;
        }
    }

    /// <summary>
    /// Keeps grounded and the landing animation in step while contact lasts, and detects a
    /// character stuck with no floor under it.
    /// </summary>
    void OnCollisionStay2D(Collision2D col)
    {
        if (m_anim)
        {
            if (!m_anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                if (m_anim.GetCurrentAnimatorStateInfo(0).IsName("Jumping"))
                {
                    m_anim.SetTrigger("Landing");
                    m_anim.SetBool("Jump", false);
                }
            }
        }

        // This local shadows the isGrounded property within the method.
        bool isGrounded = false;
        collisionTimer += Time.deltaTime;

        foreach (ContactPoint2D c in col.contacts)
        {

            if (c.normal.y > 0.5f)
            {
                isGrounded = true;
                grounded = true;
                collisionTimer = 0;
                // A body resting at zero velocity but tilted is set upright.
                if (m_rigidBody.velocity == Vector2.zero && transform.rotation != Quaternion.identity)
                {
                    transform.rotation = Quaternion.identity;
                    m_rigidBody.freezeRotation = false;
                }
                break;
            }
        }

        // After 0.75 s of contact with no upward normal, the joint is removed and a static flag
        // blocks a second trigger; the animator stays in Jumping and its reference is dropped so
        // later frames leave it alone.
        if(!isGrounded && collisionTimer > 0.75f && !RopeSegment.disableSegmentsHack)
        {
            Destroy(GetComponent<Joint2D>());
            RopeSegment.disableSegmentsHack = true;
            hasJumped = true;
            otherPlayerObject.hasJumped = true;
            isDead = true;
            if (m_anim)
            {
                m_anim.SetBool("Jump", true);
                m_anim.SetBool("Landing", false);
                m_anim.Play("Jumping");
                m_anim = null;
            }
            StartCoroutine("SlowDownTime");
        }

        // Contact during a running jump ends it, steps back one frame of velocity and returns the
        // body to physics.
        if (hasJumped && timer < JumpTime)
        {
            timer = JumpTime;
            transform.position -= (Vector3)m_rigidBody.velocity * Time.deltaTime;
            m_rigidBody.isKinematic = false;
        }
    }

    public EmojiHandler myEmojiHandler;
    void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("CentreBonus"))
        {
            // The centre bonus only counts while the pivot lies strictly inside the trigger's
            // horizontal bounds.
            if (transform.position.x > col.bounds.min.x)
            {
                if (transform.position.x < col.bounds.max.x)
                {
                    landedCenter = true;
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("CentreBonus"))
        {
            landedCenter = false;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("SlowMo"))
        {
            m_cam.DeathCameraTarget(transform);
            StartCoroutine("SlowDownTime");
        }
    }

    /// <summary>
    /// After 1.25 s of real time the camera stops tracking, then the coroutine waits until the time
    /// scale is back at 1.
    /// </summary>
    IEnumerator SlowDownTime()
    {
        yield return new WaitForSecondsRealtime(1.25f);
        m_cam.DeathCameraTarget(null);
        while (Time.timeScale < 1)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Ramps the time scale up by real frame time, e.g. from 0.2 to 1 in about 0.8 s, and scales
    /// the fixed step so physics keeps 50 steps per scaled second.
    /// </summary>
    IEnumerator ResetTime()
    {
        while (Time.timeScale < 1)
        {
            Time.timeScale = Mathf.Min(1, Time.timeScale + Time.unscaledDeltaTime);
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            yield return null;
        }
    }

    public GameObject deathPFX;
    /// <summary>
    /// Waits in scaled time, so slow motion keeps the effect visible longer before it returns to
    /// the pool.
    /// </summary>
    IEnumerator RecycleHitPFX(GameObject pfxInstance, float time)
    {
        yield return new WaitForSeconds(time);
        wallHitPFX.Recycle(pfxInstance);
        yield return null;
    }

    /// <summary>
    /// Set by Stop and cleared by FixedUpdate once the handover is applied.
    /// </summary>
    private bool shouldStop;

    /// <summary>
    /// Stretch factor of the current jump: 1 for a normal jump, more when jumping from behind the
    /// partner, and 0 before the first jump.
    /// </summary>
    private float jumpStartDifference;

    int wallHits;
    /// <summary>
    /// Marks that this pair already died together, so Die is not called again.
    /// </summary>
    bool instDie;
    bool fallDie;
}
