using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The reward screen's display of an unlocked character: its two models side by side at the spawn
/// point, its name, and the button that equips it.
/// </summary>
public class RewardMeshSpawner : MonoBehaviour
{
    public static RewardMeshSpawner instance;

    public Button equipNowButton;
    public Text nameText;
    public Transform spawnPoint;

    // The models on show, replaced by the next SetObjectsToSpawn.
    private GameObject[] spawned = new GameObject[0];

    protected virtual void Awake()
    {
        instance = this;
    }

    public void SetObjectsToSpawn(GameObject player1Model, GameObject player2Model, string name)
    {
        for (int i = 0; i < spawned.Length; i++)
        {
            Destroy(spawned[i]);
        }

        spawned = new GameObject[] { Instantiate(player1Model, spawnPoint), Instantiate(player2Model, spawnPoint) };
        // Half a unit either side of the spawn point.
        spawned[0].transform.localPosition = Vector3.right * -0.5f;
        spawned[1].transform.localPosition = Vector3.right * 0.5f;
        nameText.text = name;
    }
}
