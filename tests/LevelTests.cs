/*
 * Tests player movement and the Level1 objects it meets: each test boots a fresh game, drives keys
 * with Engine.Hold, Press and Release, steps or waits the engine clock and reads the player's
 * position and velocity through the two properties below. Spots such as 6, 10.5, 16, 27, 40, 46,
 * 62, 76, 82 and 88 are where the tests expect pickups, hazards, the checkpoint, the reset, water,
 * the dasher, the teleporter, and the camera and snow zones. Private fields of Teleporter and
 * CameraTrigger are set by reflection.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{
    private static Vector3 Position => PlayerMovement.Instance.transform.position;
    private static Vector2 Velocity => PlayerMovement.Instance._rigidbody2D.velocity;

    [Fact]
    public void ArrowsRunUpJumpsTwiceAndSpaceDashesThenCoolsDown()
    {
        Game.Level();
        Engine.Hold(KeyCode.RightArrow);
        Engine.Wait(0.2f);
        // Holding right for 0.2 seconds reaches the run speed of 8, and releasing for 0.1 seconds
        // slows it to between 0 and 3.
        Assert.Equal(8, Velocity.x, 3);
        Engine.Release(KeyCode.RightArrow);
        Engine.Wait(0.1f);
        Assert.InRange(Velocity.x, 0, 3);

        Engine.Press(KeyCode.UpArrow);
        // A first and a second jump each give more than 20 upward, but a third press in the air
        // does not.
        Assert.True(Velocity.y > 20);
        Engine.Wait(0.3f);
        Engine.Press(KeyCode.UpArrow);
        Assert.True(Velocity.y > 20);
        Engine.Wait(0.1f);
        Engine.Press(KeyCode.UpArrow);
        Assert.True(Velocity.y < 20);

        Game.Place(64);
        Engine.Hold(KeyCode.RightArrow);
        Engine.Wait(0.1f);
        // At x 64 a dash while running pushes horizontal speed past 20, and the trail emits until
        // the dash ends.
        Engine.Press(KeyCode.Space);
        Assert.True(Velocity.x > 20);
        Engine.Step();
        TrailRenderer trail = Game.Get<TrailRenderer>("Player");
        Assert.True(trail.emitting);
        while (trail.emitting) Engine.Step();
        // Right after the dash ends, another press gives only the running speed of 8, and 0.1
        // seconds later a dash works again.
        Engine.Press(KeyCode.Space);
        Assert.Equal(8, Velocity.x, 3);
        Engine.Wait(0.1f);
        Engine.Press(KeyCode.Space);
        Assert.True(Velocity.x > 20);
    }

    [Fact]
    public void AJumpStillWorksJustAfterLeavingALedge()
    {
        Game.Level();
        Game.Place(46);
        Engine.Hold(KeyCode.RightArrow);
        while (Position.x < 48.8f) Engine.Step();
        Engine.Wait(0.1f);
        Assert.True(Velocity.y < 0);
        Engine.Press(KeyCode.UpArrow);
        Assert.True(Velocity.y > 20);
    }

    [Fact]
    public void InWaterGravityIsOffTheArrowsSwimAndSpaceDashes()
    {
        Game.Level();
        Game.Place(40, 1);
        // In water at (40, 1) the gravity scale is 0, and holding up for 0.8 seconds swims above y
        // 2.5.
        Assert.Equal(0, PlayerMovement.Instance._rigidbody2D.gravityScale);
        Engine.Hold(KeyCode.UpArrow);
        Engine.Wait(0.8f);
        Engine.Release(KeyCode.UpArrow);
        Assert.True(Position.y > 2.5f);
        Engine.Hold(KeyCode.RightArrow);
        Engine.Wait(0.3f);
        float speed = Velocity.x;
        Engine.Press(KeyCode.Space);
        // A dash in water multiplies the swimming speed by more than 2.5, and the trail is still
        // emitting 0.22 seconds later.
        Assert.True(Velocity.x > speed * 2.5f);
        Engine.Step();
        Assert.True(Game.Get<TrailRenderer>("Player").emitting);
        Engine.Wait(0.22f);
        Assert.True(Game.Get<TrailRenderer>("Player").emitting);
    }

    [Fact]
    public void ADashIntoTheDasherCarriesThePlayerToTheWall()
    {
        Game.Level();
        Game.Place(46);
        Engine.Hold(KeyCode.RightArrow);
        Engine.Wait(0.15f);
        Engine.Press(KeyCode.Space);
        while (Position.x < 52) Engine.Step();
        // Once past x 52 the dasher holds the speed at exactly 20 and y at 0.5, and half a second
        // later the player is beyond x 56 at the same height.
        Assert.Equal(20, Velocity.magnitude, 3);
        Assert.Equal(0.5f, Position.y, 1);
        Assert.True(Game.Get<ParticleSystem>("DasherParticles").isPlaying);
        Engine.Wait(0.5f);
        Assert.True(Position.x > 56);
        Assert.Equal(0.5f, Position.y, 2);
    }

    [Fact]
    public void DeathHidesAndFreezesThePlayerThenRespawnsAtTheCheckpoint()
    {
        PlayerMovement player = Game.Level();
        Game.Place(6);
        Assert.True(Game.Get<Collectable>("Collectable1").collected);
        Game.Place(10.5f);
        // The hazard at 10.5 hides and freezes the player, plays death particles, records the
        // exact spot and drops the pickup taken since the last checkpoint.
        Assert.False(Game.Get<SpriteRenderer>("Player").enabled);
        Assert.True(player.freezeMovement);
        Assert.True(Game.Get<ParticleSystem>("DeathParticles").isPlaying);
        Assert.Equal(new Vector2(10.5f, 0.5f), player.deathPositions[0]);
        Assert.False(Game.Get<Collectable>("Collectable1").collected);
        Engine.Wait(1.3f);
        // The player is still frozen at 1.3 seconds, and by 1.5 is back, visible, at the starting
        // checkpoint (0, 0.5).
        Assert.True(player.freezeMovement);
        Engine.Wait(0.2f);
        Assert.Equal(new Vector3(0, 0.5f, 0), Position);
        Assert.True(Game.Get<SpriteRenderer>("Player").enabled);

        // Falling far below the level counts as a second death.
        Game.Place(-20, -99);
        Engine.Wait(0.1f);
        Assert.Equal(2, player.deathPositions.Count);
    }

    [Fact]
    public void CheckpointTurnsGreenAndKeepsThePickupsTakenSoFar()
    {
        PlayerMovement player = Game.Level();
        SpriteRenderer flag = Game.Get<SpriteRenderer>("Checkpoint");
        Assert.Equal(new Color(255, 255, 255), flag.color);
        Game.Place(6);
        Game.Place(16);
        // Passing x 16 turns the flag from (255, 255, 255) to (0, 255, 0), and pickups taken
        // before it survive the next death through collectedBeforeCheck.
        Assert.Equal(new Color(0, 255, 0), flag.color);
        Assert.Equal("Collected", Game.Get<SpriteRenderer>("Collectable1").sprite.name);
        Game.Place(10.5f);
        Assert.True(Game.Get<Collectable>("Collectable1").collected);
        Assert.Contains(Game.Get<Collectable>("Collectable1"), player.collectedBeforeCheck);
    }

    [Fact]
    public void ResetDashRestoresTheDashOnceItHasRecharged()
    {
        Game.Level();
        Game.Place(30);
        // Touching the reset at x 30 without having dashed plays no particles.
        Assert.False(Game.Get<ParticleSystem>("ResetDashParticles").isPlaying);
        Game.Place(27);
        Engine.Wait(1);
        Engine.Hold(KeyCode.RightArrow);
        Engine.Wait(0.1f);
        Engine.Press(KeyCode.Space);
        Engine.Wait(0.1f);
        Assert.True(Game.Get<ParticleSystem>("ResetDashParticles").isPlaying);
        // Dashing through it from 27 plays its particles and switches it to Uncharged, and once
        // that dash ends a new dash works at once, without the wait that follows a plain dash.
        Assert.Equal("Uncharged", Game.Get<SpriteRenderer>("ResetDash").sprite.name);
        while (Game.Get<TrailRenderer>("Player").emitting) Engine.Step();
        Engine.Press(KeyCode.Space);
        Assert.True(Velocity.x > 20);
    }

    [Theory]
    [InlineData(false, false, 70, 0.5f)]
    [InlineData(true, false, 70, 3)]
    [InlineData(false, true, 62, 0.5f)]
    public void TeleporterMovesThePlayerAlongTheAxesItIsSetTo(bool moveX, bool moveY, float x, float y)
    {
        Game.Level();
        Teleporter teleporter = Game.Get<Teleporter>("Teleporter");
        // Rows: neither flag sends the player to (70, 0.5), moveX alone changes only x and keeps y
        // at 3, and moveY alone changes only y and keeps x at 62.
        typeof(Teleporter).GetField("moveX", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(teleporter, moveX);
        typeof(Teleporter).GetField("moveY", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(teleporter, moveY);
        PlayerMovement.Instance._rigidbody2D.simulated = false;
        PlayerMovement.Instance.transform.position = new Vector3(62, 3, 0);
        PlayerMovement.Instance._rigidbody2D.simulated = true;
        Engine.Step();
        Assert.Equal(x, Position.x, 1);
        Assert.Equal(y, Position.y, 1);
    }

    [Fact]
    public void CameraFollowsThePlayerAndTakesTheZonesSettings()
    {
        Game.Level();
        Assert.Equal(0.947f, Camera.main.rect.height, 3);
        Game.Place(20);
        Engine.Wait(1);
        Assert.Equal(20, Camera.main.transform.position.x, 1);
        // The zone at x 76 loads its field of view, lower limit, target position and background
        // colour into CameraMovement.
        Game.Place(76);
        CameraMovement camera = CameraMovement.instance;
        Assert.Equal(70, camera.fov);
        Assert.Equal(-2, camera.min_y);
        Assert.Equal(new Vector3(80, 2, -10), camera.moveToPos);
        Assert.Equal(new Color(0.1f, 0.1f, 0.2f), camera.targetColor);
        Game.Place(84, -10);
        Camera.main.fieldOfView = 80;
        Engine.Wait(2);
        // Below the zone's limit the camera stops at y -2, and a forced field of view of 80 eases
        // back to 70 within two seconds.
        Assert.Equal(-2, camera.transform.position.y, 1);
        Assert.Equal(70, Camera.main.fieldOfView, 1);

        // With changeToDefault set, entering the zone again restores the default colour and turns
        // auto scroll off.
        typeof(CameraTrigger).GetField("changeToDefault", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Game.Get<CameraTrigger>("CameraZone"), true);
        camera.autoScroll = true;
        Game.Place(76);
        Assert.Equal(camera.defaultColor, camera.targetColor);
        Assert.False(camera.autoScroll);
    }

    [Fact]
    public void SnowZoneBringsWindAndSnowThatGoesWhenParticlesAreOff()
    {
        Game.Level();
        Game.Place(82);
        Assert.True(Environment.instance.snowing);
        Engine.Wait(1);
        // In the snow zone the wind pushes the player left faster than 1 unit per second with no
        // key held.
        Assert.True(Velocity.x < -1);
        Assert.NotNull(Engine.Find("Snow(Clone)"));
        // Turning particles off removes the Snow clones and makes later PlayParticle calls do
        // nothing.
        SettingsManager.instance.ChangeSetting(Setting.ShowParticles, "false");
        Engine.Wait(0.1f);
        Assert.Null(Engine.Find("Snow(Clone)"));
        Particles.instance.PlayParticle(ParticleType.Death);
        Assert.False(Game.Get<ParticleSystem>("DeathParticles").isPlaying);
    }

    [Fact]
    public void ParticlesWithNoPositionPlayAtTheOrigin()
    {
        Game.Level();
        Game.Find("DeathParticles").transform.position = new Vector3(5, 5, 0);
        Particles.instance.PlayParticle(ParticleType.Death);
        // Played with no position, the death particles move to the origin before playing.
        Assert.Equal(Vector3.zero, Game.Find("DeathParticles").transform.position);
        Assert.True(Game.Get<ParticleSystem>("DeathParticles").isPlaying);
    }

    [Fact]
    public void TimerStartsAtTheFirstMoveAndStopsWhileFrozen()
    {
        Game.Level();
        TextMeshProUGUI text = Game.Get<TextMeshProUGUI>("TimerText");
        Engine.Wait(0.5f);
        // The timer shows its prompt until the first move and then counts, and freezing the player
        // stops it.
        Assert.Equal("Move to start", text.text);
        Engine.Hold(KeyCode.RightArrow);
        Engine.Wait(1);
        Assert.Equal("00:00:01.00", text.text);
        PlayerMovement.Instance.freezeMovement = true;
        Engine.Wait(1);
        Assert.Equal("00:00:01.00", text.text);
        // FormatTime writes hours, minutes, seconds and hundredths: 3665.5 gives 01:01:05.50, and
        // 249.999 rounds to 4 min 10.00, with the rounding carried into the seconds.
        Assert.Equal("01:01:05.50", Timer.instance.FormatTime(3665.5f));
        Assert.Equal("00:04:10.00", Timer.instance.FormatTime(249.999f));
    }

    [Fact]
    public void HintVanishesAndGenericRunsItsWiredEvents()
    {
        Game.Level();
        Engine.Wait(2.5f);
        Assert.NotNull(Engine.Find("Hint"));
        Engine.Wait(0.6f);
        // The hint is shown at 2.5 seconds and is gone by 3.1.
        Assert.Null(Engine.Find("Hint"));
        Game.Place(88);
        // Reaching x 88 enables the Generic sprite and x 92 disables it.
        Assert.True(Game.Get<SpriteRenderer>("Generic").enabled);
        Game.Place(92);
        Assert.False(Game.Get<SpriteRenderer>("Generic").enabled);
    }

    [Fact]
    public void LevelStartsAtTheSavedCheckpointAndHonoursEasyMode()
    {
        Game.Level(easyMode: true);
        // Easy mode removes EasyDeath and keeps EasyPlatform.
        Assert.Null(Engine.Find("EasyDeath"));
        Assert.NotNull(Engine.Find("EasyPlatform"));
        SaveLoadSystem.instance.Save(1, new Level(false, Medals.None, new[] { 14, 1 }, false, new[] { true, false, true }));
        Scenes.Load("Level1");
        // The saved checkpoint {14, 1} becomes the player's checkpoint and start, and the pickups
        // {true, false, true} mark the first and third as collected.
        Assert.Equal(new Vector2(14, 1), PlayerMovement.Instance.checkpoint);
        Assert.Equal(14, Position.x, 1);
        Assert.Equal("Collected", Game.Get<SpriteRenderer>("Collectable3").sprite.name);
        Assert.False(Game.Get<Collectable>("Collectable2").collected);
    }
}
