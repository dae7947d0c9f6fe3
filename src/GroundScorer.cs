/*
 * Controls one platform. On Start it caches its materials, may spawn a coin and places the
 * high-score flag. It scores the platform when a player first lands there. Update then plays a
 * flash over its materials and shakes falling or tipping platforms before they drop or tip over.
 * Cleanup asks GroundSpawner for the next platform, returns the coin to a shared pool and destroys
 * this platform.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundScorer : MonoBehaviour
{

    private bool PointHasBeenGiven;
    private float currentTimer;
    [HideInInspector]
    public float xSize;
    public int groundID;
    public groundType myType;

    public float tippingTime;
    public float fallingTime;
    private float eventTimer;
    private Rigidbody2D m_rigidBody;
    private Collider2D col;
    private Vector3 rotationPoint;
    private Vector3 startPos;
    private GameObject cameraObj;

    /// <summary>
    /// Pool shared by all platforms; Cleanup returns coins to it so later platforms reuse them.
    /// </summary>
    private static RecycleStack coinStack = new RecycleStack();
    public int coinChance = 0;
    public GameObject Coin;
    private GameObject myCoinObj;

    /// <summary>
    /// Parallel to childRenderers, index for index.
    /// </summary>
    List<Material[]> childMats = new List<Material[]>();
    Renderer[] childRenderers;

    private float flashTimer;
    private bool flashCleanup;

    private float vibrateTimer;
    
    private float checkTimer = 1;

    void Start()
    {
        childRenderers = GetComponentsInChildren<MeshRenderer>();

        foreach(Renderer renderer in childRenderers)
        {
            // Renderer.materials gives this renderer's own material instances, so setting _Flash
            // later changes only this platform.
            childMats.Add(renderer.materials);
        }

        m_rigidBody = GetComponent<Rigidbody2D>();
        col = GetComponentInChildren<Collider2D>();
        xSize = col.bounds.size.x;

        int highScore = PlayerPrefs.GetInt("HighScore");

        if (ChallengeModePrefab.inst == null)
        {
            // Puts the high-score flag on the platform whose hundred-point band holds the score,
            // e.g. 1250 gives groundID 12 (1200 to 1299). It is skipped for a zero score and in
            // challenge mode.
            if ((groundID * 100 <= highScore && (groundID + 1) * 100 > highScore) && highScore != 0)
            {
                GroundSpawner.instance.flagInstance.transform.SetParent(transform, false);
                GroundSpawner.instance.flagInstance.transform.localPosition = Vector3.zero;
                GroundSpawner.instance.flagInstance.GetComponent<flagflash>().active = true;
            }
        }

        // Bottom centre of the collider.
        rotationPoint = col.bounds.center - new Vector3(0, col.bounds.extents.y, 0);
        cameraObj = Camera.main.gameObject;

        if (Coin)
        {
            // The integer range gives 0 to 99, so coinChance acts as a percentage: 0 never spawns
            // a pooled coin and 100 or more always does.
            int chance = Random.Range(0, 100);

            if (chance < coinChance)
            {        //spawn a platform coin;
                myCoinObj = coinStack.RetrieveOrCreate(GameController.instance.PlatformCoin);
                myCoinObj.transform.SetParent(Coin.transform.parent);
                myCoinObj.transform.localPosition = Coin.transform.localPosition;
                myCoinObj.transform.localScale = GameController.instance.PlatformCoin.transform.localScale;
                myCoinObj.transform.localRotation = Coin.transform.localRotation;
                myCoinObj.SetActive(true);
                // The placeholder coin only marks the spot and is destroyed once the pooled coin
                // takes its place.
                Destroy(Coin);
            }
            else
            {
                Coin.SetActive(false);
            }
        }

        if (ChallengeModePrefab.inst == null)
        {
            // The deleter is added only outside challenge mode.
            gameObject.AddComponent<PlatformDistanceDeleter>().scorer = this;
        }
    }

    void Update()
    {
        if(flashTimer > 0 || flashCleanup)
        {
            for (int i = 0; i < childRenderers.Length; i++)
            {
                for (int j = 0; j < childMats[i].Length; j++)
                {
                    // The curve is read at lastKeyTime minus flashTimer, so it plays from its
                    // start to its end while flashTimer counts down from the last key's time.
                    childMats[i][j].SetFloat("_Flash", GroundSpawner.instance.flashAnimCurve.Evaluate(GroundSpawner.instance.flashAnimCurve.keys[GroundSpawner.instance.flashAnimCurve.length - 1].time - flashTimer));
                }
            }

            flashTimer -= Time.deltaTime;

            // flashCleanup keeps this block running one more frame after the timer passes zero, so
            // the curve's end value is written before the flash stops.
            if(flashTimer < 0 && !flashCleanup)
            {
                flashCleanup = true;
            }
            else
            {
                flashCleanup = false;
            }
        }

        if (PointHasBeenGiven)
        {
            // Zero marks startPos as unset, so the position is captured on the first frame after
            // scoring.
            if(startPos == Vector3.zero)
            {
                startPos = transform.position;
            }

            eventTimer += Time.deltaTime;

            switch (myType)
            {
                case groundType.FALLING:
                    if(eventTimer < fallingTime)
                    {
                        // PingPong of eventTimer*20 runs 0 to 1 and back every 0.1 seconds,
                        // shaking the platform 0.2 units either side of its start.
                        transform.position = Vector3.Lerp(startPos - Vector3.right * 0.2f, startPos + Vector3.right * 0.2f, Mathf.PingPong(eventTimer * 20, 1));

                        vibrateTimer -= Time.deltaTime;
                        if(vibrateTimer < 0)
                        {
                            HapticController.inst.AddScoreViberate();
                            // Gives a haptic pulse at most every 0.05 seconds while shaking.
                            vibrateTimer = 0.05f;
                        }
                    }
                    else
                    {
                        // After fallingTime the platform sinks at one unit per second; the
                        // rigidbody position is synced so collisions follow it.
                        transform.Translate(0, -1 * Time.deltaTime, 0);
                        m_rigidBody.position = transform.position;
                    }
                    break;
                case groundType.TIPPING:
                    if (m_rigidBody.isKinematic)
                    {
                        if(eventTimer < tippingTime)
                        {
                            // Wobbles between -1 and 1 degrees on z while still kinematic.
                            transform.rotation = Quaternion.Lerp(Quaternion.Euler(new Vector3(0, 0, -1)), Quaternion.Euler(new Vector3(0, 0, 1)), Mathf.PingPong(eventTimer * 20, 1));
                        }
                        else
                        {
                            // Moves the whole platform to the Default layer but keeps this object
                            // on Ground, then hands it to physics so it can tip.
                            SetLayerRecursively(transform.parent.gameObject, LayerMask.NameToLayer("Default"));
                            gameObject.layer = LayerMask.NameToLayer("Ground");
                            m_rigidBody.isKinematic = false;

                        }

                    }

                    if(eventTimer > 1)
                    {
                        // eulerAngles.z reads 0 to 360, so this range means tilted past 45 degrees
                        // either way; the body is then left to physics.
                        if(transform.rotation.eulerAngles.z > 45 && transform.rotation.eulerAngles.z < 315)
                        {
                            m_rigidBody.isKinematic = false;
                        }
                    }
                    break;

            }}}

    private void SetLayerRecursively(GameObject obj, int layer)
    {
        obj.layer = layer;

        foreach(Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    public void Cleanup()
    {
        // Spawns the replacement platform before this one is destroyed.
        GroundSpawner.instance.SpawnGround();

        if (myCoinObj)
        {
            myCoinObj.transform.parent = null;
            coinStack.Recycle(myCoinObj);
        }

        // Destroys the prefab root when the scorer sits on a child object.
        if (transform.parent != null)
        {
            Destroy(transform.parent.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

    }

    public bool AddScore(ref int lastGroundID)
    {
        // Only the first landing counts, and only on a platform numbered above
        // PlayerObject.lastBlockLanded.
        if (!PointHasBeenGiven && PlayerObject.lastBlockLanded < groundID)
        {
            PointHasBeenGiven = true;

            // Gives 100 points plus 150 per skipped platform, e.g. last 3 and now 5 gives 250;
            // platform 0 gives no points.
            if (groundID != 0)
                PlayerController.instance.score += 100 + 150 * (groundID - (lastGroundID + 1));

            lastGroundID = groundID;

            AudioController.Play("Complete");
            // Starts the flash at the curve's last key time, which Update counts down.
            flashTimer = GroundSpawner.instance.flashAnimCurve.keys[GroundSpawner.instance.flashAnimCurve.length - 1].time;

            if (UIChallengeScoreUpdater.inst != null)
                UIChallengeScoreUpdater.inst.UpdateText(groundID);

            HapticController.inst.AddScoreViberate();

            return true;
        }
        // lastGroundID moves to this platform in both cases, so the next skip count starts from
        // here.
        lastGroundID = groundID;
        return false;
    }
}
