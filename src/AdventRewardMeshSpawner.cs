using System.Collections.Generic;

/// <summary>
/// The reward display of one challenge type. Each registers itself by its type and leaves
/// RewardMeshSpawner.instance to the end-of-round reward screen.
/// </summary>
public class AdventRewardMeshSpawner : RewardMeshSpawner
{
    public static Dictionary<challengeTypes, AdventRewardMeshSpawner> instances = new Dictionary<challengeTypes, AdventRewardMeshSpawner>();

    public challengeTypes challengeType;

    protected override void Awake()
    {
        instances[challengeType] = this;
    }

    // Equips the skin and ends the run, like EndOfRound.ChangeSkinAndPlay; the reload brings back
    // the challenge's level menu (ShouldShowOnReload).
    public void SetupEquipNowButton(int skinIndex)
    {
        equipNowButton.onClick.RemoveAllListeners();
        equipNowButton.onClick.AddListener(() =>
        {
            PlayerController.instance.SetSkin(skinIndex);
            GameController.instance.Die();
        });
    }
}
