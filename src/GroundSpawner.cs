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
