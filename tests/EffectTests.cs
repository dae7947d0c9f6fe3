/*
 * Scene tests for small particle and animation components. They cover emission that grows with
 * position, start colours that keep their previous end when given a fully transparent colour,
 * start size scaled by the parent, and playing a fixed animation state. Make builds each component
 * on an inactive object, so a test's field values are in place before the object becomes active.
 */
using System;
using UnityEngine;
using Xunit;

public class EffectTests : SceneTest
{
    // Built inactive so the fields are set before the engine wakes it.
    static T Make<T>(Action<T> set, Transform parent = null) where T : Component
    {
        var g = new GameObject(typeof(T).Name);
        g.SetActive(false);
        // Passing false keeps the local transform values, so the new object takes on the parent's
        // scale.
        if (parent) g.transform.SetParent(parent, false);
        T c = g.AddComponent<T>();
        set(c);
        g.SetActive(true);
        return c;
    }

    [Theory, InlineData(false, 15f), InlineData(true, 25f)]
    public void EmissionRisesWithDistanceAfterDelayFromCheckpoint(bool checkpoints, float rate)
    {
        // Without checkpoints, the expected 15 equals the base rate 10 plus 50 × 0.1. With the
        // checkpoint system on and a stored checkpoint of 1, the expected rate is 25 instead.
        GameController.CheckpointSystem = checkpoints;
        PlayerPrefs.SetInt("CheckPoint", 1);
        var ps = new GameObject("PS").AddComponent<ParticleSystem>();
        ParticleSystem.EmissionModule emission = ps.emission;
        emission.rate = 10f;
        Make<EmissionByPosition>(e => { e.particleEffects = new[] { ps }; e.distanceToEmissionRatio = 0.1f; e.updateDelay = 0.2f; e.transform.position = new Vector3(50, 0, 0); });
        // The rate is unchanged after one frame because of the 0.2 delay, and it has changed after
        // fifteen more frames.
        Engine.Frame();
        Assert.Equal(10f, ps.emission.rate.constant);
        Engine.Frames(15);
        Assert.Equal(rate, ps.emission.rate.constant, 3);
    }

    [Fact]
    public void RecolourKeepsColourGivenZeroAlpha()
    {
        PFXRecolour r = Make<PFXRecolour>(c => c.color = new PFXColourInfo());
        ParticleSystem ps = r.gameObject.AddComponent<ParticleSystem>();
        Action<Color, Color, Color, Color> check = (min, max, wantMin, wantMax) =>
        {
            r.SetColours(min, max);
            r.Recolour(ps);
            Assert.Equal((wantMin, wantMax), (ps.main.startColor.colorMin, ps.main.startColor.colorMax));
        };
        // A colour with zero alpha leaves its end as it was: a clear min keeps red from the first
        // call, and a clear max keeps green from the second.
        check(Color.red, Color.blue, Color.red, Color.blue);
        check(Color.clear, Color.green, Color.red, Color.green);
        check(Color.white, Color.clear, Color.white, Color.green);
    }

    [Theory, InlineData(false, 2f), InlineData(true, 3f)]
    public void StartSizeFollowsParentScaleExceptUnderPlayer(bool underPlayer, float size)
    {
        var ps = new GameObject("PS").AddComponent<ParticleSystem>();
        // With a start size of 3 and a modification size of 1, the test expects 2 under a parent
        // scaled by 4. Under a player the size stays 3 and the modifier is destroyed, which makes
        // !m true.
        ps.startSize = 3;
        Transform parent = underPlayer ? Players[0].transform : new GameObject("Parent").transform;
        if (!underPlayer) parent.localScale = new Vector3(4, 4, 4);
        var mod = new PFXStartLifeTimeModifiier.PFXModification { PFX = ps, startSize = 1 };
        var m = Make<PFXStartLifeTimeModifiier>(c => SceneBuilder.Set(c, "myPFX", new[] { mod }), parent);
        Engine.Frames(3);
        Assert.Equal(size, ps.startSize);
        Assert.Equal(underPlayer, !m);
    }

    [Fact]
    public void PlayAnimPlaysBoxSpin()
    {
        var anim = new GameObject("Box").AddComponent<Animator>();
        // The Animator sits on the same object as PlayAnim, and the state it plays is BoxSpin.
        anim.gameObject.AddComponent<PlayAnim>().PlayAnimation();
        Assert.Equal("BoxSpin", anim.currentState);
    }
}
