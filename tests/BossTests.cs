/*
 * Tests the boss stretch of Level1: each test boots a fresh game with Game.Level, moves the player
 * to trigger spots with Game.Place or spawns fireballs directly, then advances the engine clock
 * and checks the boss, its fireballs, the chase camera and quake damage. The x spots 100, 130,
 * 140, 170, 180 and 205 are where these tests expect the boss, chase and quake to start or stop.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class BossTests
{
    /// <summary>
    /// This is re-read on each use, so it reflects fireballs spawned or destroyed since the last
    /// check, found by the (Clone) suffix instantiated copies get.
    /// </summary>
    private static GameObject[] Fireballs => Engine.objects.Where(go => go.name == "Fireball(Clone)").ToArray();

    [Fact]
    public void BossShowBringsTheBossFiringAndBossHideSendsItAwayWithItsFireballs()
    {
        Game.Level();
        Transform boss = Boss.instance.transform;
        Engine.Wait(0.5f);
        Game.Place(100);
        Assert.True(Game.Get<SpriteRenderer>("Boss").enabled);
        Vector3 before = boss.position;
        // Entering the zone at x 100 fires one fireball at once, and a second follows within the
        // next second.
        Assert.Single(Fireballs);
        Engine.Step();
        // One step moves the boss 0.5 units toward its post, and a second later it is within 0.2
        // of (110, 6).
        Assert.Equal(0.5f, Vector2.Distance(before, boss.position), 3);
        Engine.Wait(1);
        Assert.Equal(2, Fireballs.Length);
        Assert.True(Vector2.Distance(boss.position, new Vector2(110, 6)) < 0.2f);

        // Reaching x 130 hides the boss and removes every fireball at once, and sixty more frames
        // show none coming back while the boss withdraws to about (110, 12).
        Game.Place(130);
        Assert.False(Game.Get<SpriteRenderer>("Boss").enabled);
        Assert.Empty(Fireballs);
        for (int i = 0; i < 60; i++)
        {
            Engine.Step();
            Assert.Empty(Fireballs);
        }
        Assert.True(Vector2.Distance(boss.position, new Vector2(110, 12)) < 0.2f);
    }

    [Fact]
    public void SeekingFireballsChaseThePlayerAndKillItWhileStraightOnesFlyOnAndAllExpire()
    {
        PlayerMovement player = Game.Level();
        Boss.instance.Enable();
        // The seeking fireball spawns with no rotation, so a nonzero z in its quaternion after one
        // step shows that it has turned.
        GameObject seeking = Object.Instantiate(Boss.instance.projectile, new Vector3(4, 5, 0), Quaternion.identity);
        // A roll of -90 degrees about z points this one along +x, and with seek off it keeps that
        // heading, gaining 0.02 in x in one step.
        GameObject straight = Object.Instantiate(Boss.instance.projectile, new Vector3(20, 10, 0), Quaternion.Euler(0, 0, -90));
        straight.GetComponent<Fireball>().seek = false;
        Engine.Step();
        Assert.True(seeking.transform.rotation.z != 0);
        Assert.Equal(20.02f, straight.transform.position.x, 3);
        Engine.Wait(1.5f);
        Assert.NotEmpty(player.deathPositions);
        // A destroyed object converts to false, which is how these asserts check that a fireball
        // has expired.
        Assert.True(straight);
        Engine.Wait(4);
        Assert.False(straight);

        // A fireball spawned low, at y 0.2, is gone within 0.1 seconds.
        GameObject grounded = Object.Instantiate(Boss.instance.projectile, new Vector3(40, 0.2f, 0), Quaternion.identity);
        Engine.Wait(0.1f);
        Assert.False(grounded);
    }

    [Fact]
    public void ChaseScrollsTheCameraUpWithDeathBelowAndTheBossFiresFansUntilChaseStop()
    {
        Game.Level();
        Game.Place(140);
        // Entering at x 140 starts the chase: in one second the camera rises 3 units, and
        // ChaseDeath stays 25 units below it.
        Transform camera = Camera.main.transform, death = Game.Find("ChaseDeath").transform;
        float y = camera.position.y;
        Engine.Wait(1);
        Assert.Equal(y + 3, camera.position.y, 1);
        Assert.Equal(camera.position.y - 25, death.position.y, 1);
        Assert.True(Game.Get<SpriteRenderer>("Boss").enabled);
        Assert.True(Boss.instance.transform.position.x < 150);
        PlayerMovement.Instance.freezeMovement = true;
        Engine.Wait(27.5f);
        Assert.Equal(7, Fireballs.Length);
        Assert.All(Fireballs, fireball => Assert.False(fireball.GetComponent<Fireball>().seek));
        Engine.Wait(31);
        // The camera's upward speed goes up over time: it is 5 after another 31 seconds and 9
        // after 23 more.
        Assert.Equal(5, CameraMovement.instance.speed.y);
        Engine.Wait(23);
        Assert.Equal(9, CameraMovement.instance.speed.y);

        PlayerMovement.Instance.freezeMovement = false;
        PlayerMovement.Instance.EnableMovement();
        Game.Place(170);
        Assert.False(CameraMovement.instance.autoScroll);
        // Engine.Find is used here because Game.Find throws when no active object has the name.
        Assert.Null(Engine.Find("ChaseDeath"));
        Assert.False(Game.Get<SpriteRenderer>("Boss").enabled);
    }

    [Fact]
    public void BossColourRunsAlongItsGradientOrShowsItsFixedColour()
    {
        Game.Level();
        SpriteRenderer boss = Game.Get<SpriteRenderer>("Boss");
        Engine.Wait(1);
        // After one second green is about 0.5, the red-to-yellow midpoint, and by 2.1 seconds it
        // has dropped below 0.1.
        Assert.Equal(Color.Lerp(Color.red, Color.yellow, 0.5f).g, boss.color.g, 1);
        Engine.Wait(1.1f);
        Assert.True(boss.color.g < 0.1f);
        BossDeathColorChange change = Game.Get<BossDeathColorChange>("Boss");
        change.useGradient = false;
        change.color = Color.blue;
        Engine.Step();
        Assert.Equal(Color.blue, boss.color);

        // IsDeath(true) turns physics simulation on for the boss, and called with no argument it
        // turns it off.
        Boss.instance.IsDeath(true);
        Assert.True(Game.Get<Rigidbody2D>("Boss").simulated);
        Boss.instance.IsDeath();
        Assert.False(Game.Get<Rigidbody2D>("Boss").simulated);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void QuakeBreaksTheMapsRowByRowAndQuakeStopRestoresThem(bool easyMode)
    {
        Game.Level(easyMode);
        Game.Place(180);
        Assert.True(CameraMovement.instance.cameraShake);
        // Easy mode changes the spike count (2 instead of 3) and whether EasyDeath returns after
        // the quake.
        Assert.Equal(easyMode ? 2 : 3, Engine.objects.Count(go => go.name == "Spike(Clone)"));
        Assert.Equal(3, Game.Find("QuakeDeathArea").transform.position.y);
        Assert.NotNull(Game.Get<Tilemap>("Ground").GetTile(new Vector3Int(190, 2, 0)));
        Engine.Wait(0.5f);
        // Within half a second the tile at (190, 2) breaks, leaving one StoneBrick clone, and the
        // death area drops from y 3 to 2.
        Assert.Null(Game.Get<Tilemap>("Ground").GetTile(new Vector3Int(190, 2, 0)));
        Assert.Single(Engine.objects.Where(go => go.name == "StoneBrick(Clone)"));
        Assert.Equal(2, Game.Find("QuakeDeathArea").transform.position.y);
        Game.Place(175);
        Game.Place(180);

        Game.Place(205);
        Engine.Step();
        Assert.False(CameraMovement.instance.cameraShake);
        // One step after reaching x 205 the shaking has stopped and every clone except snow is
        // gone.
        Assert.DoesNotContain(Engine.objects, go => go.name.EndsWith("(Clone)") && !go.name.StartsWith("Snow"));
        Assert.NotNull(Game.Get<Tilemap>("Ground").GetTile(new Vector3Int(190, 2, 0)));
        Assert.NotNull(Game.Get<Tilemap>("Death").GetTile(new Vector3Int(188, 3, 0)));
        Assert.Equal(!easyMode, Engine.Find("EasyDeath") != null);
        Game.Place(200);
        // Passing the stop a second time leaves the restored ground in place.
        Game.Place(205);
        Assert.NotNull(Game.Get<Tilemap>("Ground").GetTile(new Vector3Int(190, 2, 0)));
    }
}
