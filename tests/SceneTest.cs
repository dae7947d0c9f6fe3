using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine and game for each test: the statics that outlive a scene as they would outlive
/// a reload are set back, and scene 0 is loaded from the example's builder and run one frame.
/// A script's exception fails the test.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        Engine.Reset();
        GameController.currentState = GameStates.MAIN_MENU;
        GameController.PAUSE = false;
        GameController.InputConsumed = false;
        PlayerController.currentSkin = 0;
        ChallengeModePrefab.inst = null;
        ChallengeModePrefab.quitting = false;
        JackpotBonus.inst = null;
        EnterChallengeLevel.ShouldPlayUnlockAnim.Clear();
        EnterChallengeLevel.ShouldShowOnReload = false;
        EndOfRound.valRemaining = 0;
        SetStatic(typeof(GameController), "successiveShortGames", 0);
        SetStatic(typeof(GameController), "shouldResetInterstitialTime", true);
        SetStatic(typeof(SkinManager), "unlocked", null);
        SetStatic(typeof(GameCenterHandler), "init", false);
        UnityEngine.Random.InitState(1);
        SceneBuilder.Register();
        Reload();
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
    }

    protected static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }

    /// <summary>Loads scene 0 again, as the game does after a round, and runs its first frame.</summary>
    protected static void Reload()
    {
        Engine.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>The scene's component of that type, on an object of that name if one is given, active or not.</summary>
    protected static T Find<T>(string name = null)
    {
        return Engine.SceneComponents<T>(true).First(c => name == null || (c as Component).name == name);
    }

    protected static PlayerObject[] Players { get { return PlayerController.instance.Players; } }
}
