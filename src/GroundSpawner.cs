using UnityEngine;

/// <summary>
/// Platform prefabs grouped by size and behaviour.
/// </summary>
[System.Serializable]
public class KitObjects
{
    public GameObject[] smallObjects;
    public GameObject[] mediumObjects;
    public GameObject[] largeObjects;
    public GameObject[] extraLargeObjects;
    public GameObject[] longSlopedObjects;
    public GameObject[] slopedObjects;
    public GameObject[] tiltingObjects;
    public GameObject[] fallingObjects;
}

/// <summary>
/// How many platforms to spawn and which types.
/// </summary>
[System.Serializable]
public class KitSizeContainer
{
    public int NumToSpawn;
    public PlatformType[] platformToSpawn;
}

/// <summary>
/// A starting mesh and the meshes that may follow it.
/// </summary>
[System.Serializable]
public class GroundMeshLinker
{
    public Mesh MeshToSpawn;
    public Mesh[] ContinuingMeshs; 
}

/// <summary>
/// Spawns the platforms ahead of the players, each currentGap past the last one and numbered on
/// from 0, their types following the sizes sequence.
/// </summary>
public class GroundSpawner : MonoBehaviour
{
    public static GroundSpawner instance;

    public KitObjects kit;
    public KitSizeContainer[] sizes;
    public int platformsOnStart = 5;
    public float currentGap = 2f;

    public GameObject flagInstance;
    public AnimationCurve flashAnimCurve;

    private GroundScorer lastGround;
    private int nextGroundID;
    private int sizeIndex;
    private int spawnedOfSize;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        for (int i = 0; i < platformsOnStart; i++)
        {
            SpawnGround();
        }
    }

    /// <summary>
    /// Spawns NumToSpawn platforms from each size container in turn; the last container goes on.
    /// The first platform goes at the spawner's position.
    /// </summary>
    public void SpawnGround()
    {
        // Disabled in challenge mode, whose level brings its own platforms.
        if (!enabled)
            return;

        KitSizeContainer size = sizes[sizeIndex];
        PlatformType type = size.platformToSpawn[Random.Range(0, size.platformToSpawn.Length)];
        if (++spawnedOfSize >= size.NumToSpawn && sizeIndex < sizes.Length - 1)
        {
            sizeIndex++;
            spawnedOfSize = 0;
        }

        // In PlatformType order.
        GameObject[][] kitArrays = { kit.smallObjects, kit.mediumObjects, kit.largeObjects, kit.extraLargeObjects,
            kit.longSlopedObjects, kit.slopedObjects, kit.tiltingObjects, kit.fallingObjects };
        GameObject[] prefabs = kitArrays[(int)type];

        GameObject ground = Instantiate(prefabs[Random.Range(0, prefabs.Length)], transform.position, Quaternion.identity);
        GroundScorer scorer = ground.GetComponentInChildren<GroundScorer>();
        scorer.groundID = nextGroundID++;

        if (lastGround)
        {
            // Moves the new platform so its left edge is currentGap past the last one's right edge.
            float lastRight = lastGround.GetComponentInChildren<Collider2D>().bounds.max.x;
            float newLeft = scorer.GetComponentInChildren<Collider2D>().bounds.min.x;
            ground.transform.position += Vector3.right * (lastRight + currentGap - newLeft);
        }
        lastGround = scorer;
    }
}
