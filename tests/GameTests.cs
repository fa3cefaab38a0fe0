// The stand-in's state is static: one class, so xunit runs the tests in sequence.
using System.Linq;
using UnityEngine;
using Xunit;
using static Program;

public class GameTests
{
    static GameObject ship => spawner.player;

    /// <summary>
    /// xunit builds a new instance for each test, so each one starts from a freshly loaded scene
    /// one frame in.
    /// </summary>
    public GameTests()
    {
        Load();
        Engine.Frame();
    }

    /// <summary>
    /// Compares only x and y, as the Vector2 cast drops z, and needs the distance to round to 0 at
    /// two decimals.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.Equal(0, ((Vector2)(expected - actual)).magnitude, 2);

    static void AssertEnded(bool ended = true)
    {
        Assert.Equal(ended, spawner.menu.activeSelf);
        Assert.Equal(!ended, spawner.ingameUI.activeSelf);
        Assert.Equal(ended, spawner.currentMode == AstroidSpawner.Mode.pause);
    }

    /// <summary>
    /// Run("499") holds nothing for 499 frames plus one release frame: 500 frames × 0.02 s = 10 s,
    /// when the first wave is due.
    /// </summary>
    static GameObject[] FirstWave()
    {
        Run("start");
        Run("499");
        return spawner.astroids_active.ToArray();
    }

    [Fact]
    public void EscapeEndsTheGameAndStartBeginsItAfresh()
    {
        AssertEnded();
        Run("start");
        Run("50 W");
        Run("1 Escape");
        AssertEnded();
        spawner.earthHP = 50;
        Run("start");
        AssertEnded(false);
        Near(spawner.playerSpawn.transform.position, ship.transform.position);
        Assert.Equal(0, ship.GetComponent<Rigidbody2D>().velocity.magnitude);
        Assert.Equal(100, spawner.earthHPSlider.value);
    }

    [Fact]
    public void WAndSPushTheShipAlongItsFacingAndAAndDTurnIt()
    {
        var body = ship.GetComponent<Rigidbody2D>();
        Run("10 W");
        Assert.Equal(0, body.velocity.magnitude);
        Run("start");
        Run("10 W");
        // Ten held frames of W give a speed of 2 straight up, the ship's starting facing; ten
        // frames of S bring it back to zero.
        Near(new Vector3(0, 2), body.velocity);
        Run("10 S");
        Near(Vector3.zero, body.velocity);
        Run("50 A");
        Run("50 D");
        // Equal numbers of A and D frames leave no spin, but the ship keeps the angle it has
        // turned.
        Assert.Equal(0, body.angularVelocity, 3);
        Run("10 W");
        Assert.True(ship.transform.rotation.angle > 10);
        Near(ship.transform.rotation * Vector3.up * 2, body.velocity);
    }

    [Fact]
    public void SpaceFiresLasersFromTheSpawnPointAlongTheShipsFacing()
    {
        Run("start");
        Run("50 A");
        // Space is held and a single Engine.Frame run, so the new laser is still
        // Engine.objects.Last() before any release frame.
        Input.held.Add(KeyCode.Space);
        Engine.Frame();
        var laser = Engine.objects.Last();
        var facing = ship.transform.rotation * Vector3.up;
        Near(ship.GetComponent<Movement>().laser_spawn.transform.position, laser.transform.position);
        Run("0");
        Near(facing * 24, laser.GetComponent<Rigidbody2D>().velocity);
        Run("9 Space");
        Run("12 Space");
        Assert.Equal(4, Engine.objects.Count(o => o.tag == "Laser"));
        // The laser was made 1 + 10 + 13 + 326 = 350 frames (7 s) ago and still exists; the next
        // frame removes it.
        Run("325");
        Assert.True(laser != null);
        Run("0");
        Assert.True(laser == null);
    }

    [Fact]
    public void WavesComeEveryTenSecondsFromTheEdgeAndGrow()
    {
        var wave = FirstWave();
        Assert.Equal(99, spawner.astroids_inactiv.Count);
        foreach (var astroid in wave)
        {
            var body = astroid.GetComponent<Rigidbody2D>();
            Assert.InRange(((Vector2)astroid.transform.position).magnitude, 180, 220);
            Assert.NotEqual(0, body.angularVelocity);
            // Velocity × 25 equals the offset to the origin, so each asteroid would reach the
            // Earth's centre in 25 s.
            Near(Vector3.zero - astroid.transform.position, body.velocity * 25);
        }
        Run("499");
        Assert.Equal(5, spawner.astroids_active.Count);
        // With the pool emptied the next wave finds nothing to take, and the active count stays at
        // 5.
        spawner.astroids_inactiv.Clear();
        Run("499");
        Assert.Equal(5, spawner.astroids_active.Count);
    }

    [Fact]
    public void AnAstroidThatReachesTheEarthCostsFiveHitPointsAndTheLastEndsTheGame()
    {
        var wave = FirstWave();
        wave[0].transform.position = Vector3.zero;
        // 24 frames plus the release frame: the hit has cost 5 HP and set Dead, yet the asteroid
        // stays active until the frame after.
        Run("24");
        Assert.Equal(95, spawner.earthHPSlider.value);
        Assert.Equal("Dead", wave[0].GetComponent<Animator>().trigger);
        Assert.True(wave[0].activeSelf);
        Run("0");
        Assert.False(wave[0].activeSelf);
        Assert.Equal(0, wave[0].GetComponent<Rigidbody2D>().velocity.magnitude);
        Assert.Equal(wave[0], spawner.astroids_inactiv.Last());
        // At 5 HP the next hit brings the Earth to 0, which must end the game and clear all active
        // asteroids.
        spawner.earthHP = 5;
        wave[1].transform.position = Vector3.zero;
        Run("600");
        AssertEnded();
        Assert.Empty(spawner.astroids_active);
    }

    [Fact]
    public void LasersAndTheShipSendAstroidsBackToThePool()
    {
        var wave = FirstWave();
        Run("1 Space");
        var laser = Engine.objects.Last();
        laser.transform.position = wave[0].transform.position;
        wave[1].transform.position = ship.transform.position;
        Run("25");
        Assert.True(laser == null);
        Assert.Equal(2, spawner.shipLives);
        // Both asteroids went back: the 99 left in the pool after the first wave plus these 2 make
        // 101.
        Assert.Equal(101, spawner.astroids_inactiv.Count);
    }

    [Fact]
    public void TheCameraFollowsTheShipAndZoomsOutWithSpeed()
    {
        Assert.Equal(10, cam.orthographicSize);
        Run("start");
        Run("50 W");
        Near(ship.transform.position, cam.transform.position);
        Assert.Equal(-10, cam.transform.position.z);
        Assert.Equal(80, cam.orthographicSize, 2);
    }

    [Fact]
    public void TheQuitButtonAsksTheEngineToQuit()
    {
        Run("quit");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void TheShipsLastLifeEndsTheGame()
    {
        Run("start");
        spawner.shipLives = 1;
        spawner.PlayerHit();
        AssertEnded();
    }

    [Fact]
    public void ASecondSpawnerThrowsAndRemovesItself()
    {
        // Clone adds the copy to Engine.objects before Enable sends Awake, so the copy stays in
        // the scene after the throw, but without its AstroidSpawner, and instance still holds the
        // first spawner.
        Assert.Throws<System.Exception>(() => Object.Instantiate(spawner.gameObject));
        Assert.Null(Engine.objects.Last().GetComponent<AstroidSpawner>());
        Assert.Same(spawner, AstroidSpawner.instance);
    }
}
