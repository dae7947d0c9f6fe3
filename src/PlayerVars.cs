using UnityEngine;

/// <summary>
/// The players' tuning: the jump curves, read from here, and the values PlayerObject reads from
/// its statics, handed over on Awake.
/// </summary>
public class PlayerVars : MonoBehaviour
{
    public static PlayerVars instance;

    public AnimationCurve jumpCurve;
    public AnimationCurve jumpSpeed;

    public float JumpTime;
    public float gravityModifier;
    public float playerMass;
    public float releaseDropSpeed;
    public float releaseXVelocityMaintain;
    public float velocityPerFrame;
    public float pullDistance;

    private void Awake()
    {
        instance = this;

        // Handed over before the players' Start, which reads gravity and mass.
        PlayerObject.JumpTime = JumpTime;
        PlayerObject.gravityModifier = gravityModifier;
        PlayerObject.playerMass = playerMass;
        PlayerObject.releaseDropSpeed = releaseDropSpeed;
        PlayerObject.releaseXVelocityMaintain = releaseXVelocityMaintain;
        PlayerObject.velocityPerFrame = velocityPerFrame;
        PlayerObject.pullDistance = pullDistance;
    }
}
