/*
 * Drives the effect and demo components through the test base's Run steps and checks what each
 * leaves behind: effects removed or deactivated, looped particles and movement halted, rotation
 * and orbit angles, and distances travelled. Each test sets public fields before its first Run,
 * then asserts on transforms, activity and component state.
 */
using UnityEngine;
using Xunit;

/// <summary>The particle effects' helpers and demo scripts.</summary>
public class EffectsTests : ClubTest
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AutoDestructShuriken_RemovesTheEffectOnceItsParticlesDie(bool onlyDeactivate)
    {
        var effect = new GameObject("effect");
        effect.AddComponent<ParticleSystem>().duration = 1;
        effect.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
        Run(9);
        Assert.True(effect != null && effect.activeSelf);
        Run(2);
        // Unity's overloaded equality makes a destroyed object compare equal to null, so this
        // check tells a destroyed effect apart from one that was only deactivated.
        Assert.Equal(onlyDeactivate, effect != null);
        Assert.False(effect.activeInHierarchy);
    }

    [Fact]
    public void AutoStopLoopedEffect_StopsTheParticlesAndTheTranslateAfterItsDuration()
    {
        var stop = New<CFX_AutoStopLoopedEffect>();
        var particles = stop.GetComponent<ParticleSystem>();
        // Looping is forced on so that a later false IsAlive shows the auto-stop halted the
        // particles, not that they ran out on their own.
        particles.loop = true;
        var move = stop.gameObject.AddComponent<CFX_Demo_Translate>();
        move.rotation = Vector3.zero;
        Run(24);
        Assert.True(particles.IsAlive() && move.enabled);
        Run(2);
        Assert.False(particles.IsAlive() || move.enabled);
        // Recording z and running again checks that the translate really stopped moving the
        // object, not just that its enabled flag is off.
        float z = stop.transform.position.z;
        Run(5);
        Assert.Equal(z, stop.transform.position.z);
    }

    [Fact]
    public void Rotations_AutoRotate_RandomDir_RotateCamera()
    {
        var spin = New<CFX_AutoRotate>();
        spin.rotation = new Vector3(0, 90, 0);
        var random = New<CFX_Demo_RandomDir>();
        random.min = new Vector3(0, 90, 0);
        random.max = new Vector3(0, 180, 0);
        var orbit = New<CFX_Demo_RotateCamera>(1);
        orbit.speed = 90;
        orbit.rotationCenter = new GameObject("centre").transform;
        Run(10);
        Assert.Equal(1f, spin.transform.forward.x, 3);
        var facing = random.transform.forward;
        // A yaw between 90 and 180 degrees puts forward, which is (sin yaw, 0, cos yaw), in the x
        // >= 0, z <= 0 quarter with y at zero: 90 gives (1,0,0) and 180 gives (0,0,-1).
        Assert.True(facing.x >= -1e-4f && facing.z <= 1e-4f && System.Math.Abs(facing.y) < 1e-4f);
        Assert.Equal(-1f, orbit.transform.position.z, 3);
        Assert.Equal(0f, orbit.transform.position.x, 3);
        CFX_Demo_RotateCamera.rotating = false;
        Run(10);
        Assert.Equal(-1f, orbit.transform.position.z, 3);
    }

    [Fact]
    public void Translations_RandomDirectionTranslate_AndTranslate()
    {
        var translate = New<CFX_Demo_Translate>();
        translate.rotation = new Vector3(0, 1, 0);
        translate.speed = 2;
        var random = New<CFX_Demo_RandomDirectionTranslate>();
        random.axis = Vector3.one;
        random.speed = 2;
        var falling = New<CFX_Demo_RandomDirectionTranslate>();
        falling.axis = Vector3.zero;
        falling.baseDir = new Vector3(1, 0, 0);
        falling.speed = 2;
        falling.gravity = true;
        // Seeding, drawing two values and then reseeding lets the test predict the translate's
        // heading, which it expects to be the second draw after seed 5.
        UnityEngine.Random.InitState(5);
        UnityEngine.Random.Range(0f, 360);
        float yaw = UnityEngine.Random.Range(0f, 360) * System.MathF.PI / 180;
        UnityEngine.Random.InitState(5);
        Run(10);
        var p = translate.transform.position;
        Assert.Equal(new Vector3(2 * System.MathF.Sin(yaw), 0, 2 * System.MathF.Cos(yaw)).ToString(), p.ToString());
        Assert.Equal(2f, random.transform.position.magnitude, 3);
        // A zero axis leaves the heading at baseDir, so x reaches 2 while gravity pulls y down to
        // -9.81.
        Assert.Equal(new Vector3(2, -9.81f, 0).ToString(), falling.transform.position.ToString());
    }
}
