/*
 * Tests pausing, saving from the pause menu, restarting and finishing Level1: each test boots a
 * fresh game, plays it with Engine input and waits, then reads back the save for the slot held in
 * the level preference. Finish results are checked both on screen, through sprite names and texts,
 * and in the saved Level record.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

public class FinishTests
{
    /// <summary>
    /// This loads on every read, so it shows whatever was last written for the current slot.
    /// </summary>
    private static Level Saved => SaveLoadSystem.instance.Load(PlayerPrefs.GetInt("level"));

    [Fact]
    public void EscapePausesAndFreezesThenEscapeOrResumeGoesOn()
    {
        PlayerMovement player = Game.Level();
        Engine.Hold(KeyCode.RightArrow);
        Engine.Press(KeyCode.Escape);
        Assert.NotNull(Engine.Find("PauseScreen"));
        // With the right arrow still held, pausing sets the time scale to 0, and the player does
        // not move during the half-second wait.
        Assert.Equal(0, Time.timeScale);
        float x = player.transform.position.x;
        Engine.Wait(0.5f);
        Assert.Equal(x, player.transform.position.x);

        Engine.Press(KeyCode.Escape);
        Assert.Null(Engine.Find("PauseScreen"));
        Engine.Wait(0.2f);
        // Once the pause is closed, the held arrow carries the player more than a unit in 0.2
        // seconds.
        Assert.True(player.transform.position.x > x + 1);
        Engine.Press(KeyCode.Escape);
        Game.Click("Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(player.freezeMovement);
    }

    [Fact]
    public void MenuFromThePauseSavesTheProgressAndTheLevelGoesOnFromIt()
    {
        Game.Level();
        Engine.Hold(KeyCode.RightArrow);
        Engine.Wait(0.5f);
        Engine.Release(KeyCode.RightArrow);
        // Reaching x 16 sets the checkpoint and x 20 takes the second pickup, which the save holds
        // as checkpoint {16, 2} and pickups {false, true, false}.
        Game.Place(16);
        Game.Place(20);
        Engine.Press(KeyCode.Escape);
        float time = Timer.instance.time;
        Game.Click("Menu");
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { 16, 2 }, Saved.checkpoint);
        Assert.Equal(new[] { false, true, false }, Saved.collectedCollectables);
        Assert.True(time > 0.5f);
        // The saved time equals the timer read just before Menu, and reloading the level restores
        // the position, the time and the pickup.
        Assert.Equal(time, Saved.time);

        Scenes.Load("Level1");
        Assert.Equal(16, PlayerMovement.Instance.transform.position.x);
        Assert.Equal(time, Timer.instance.time);
        Assert.True(Game.Get<Collectable>("Collectable2").collected);
    }

    [Fact]
    public void RestartClearsTheTimeAndCheckpointAndReloadsTheLevel()
    {
        Game.Level();
        // The saved record is completed, with time 42 and checkpoint {16, 2}, and Restart zeroes
        // the checkpoint and time but keeps it completed.
        SaveLoadSystem.instance.Save(1, new Level(true, Medals.Bronze, new[] { 16, 2 }, false, null, 42));
        Scenes.Load("Level1");
        Engine.Press(KeyCode.Escape);
        Game.Click("Restart");
        Assert.Equal(new[] { 0, 0 }, Saved.checkpoint);
        Assert.Equal(0, Saved.time);
        Assert.True(Saved.completed);
        // Scene loads take effect at the end of a frame, so one step is needed before the player
        // is back at x 0.
        Engine.Step();
        Assert.Equal(0, PlayerMovement.Instance.transform.position.x);
        Assert.Null(Engine.Find("PauseScreen"));
    }

    [Fact]
    public void FinishingTheTutorialSavesItDrawsTheDeathsAndFreesTheCamera()
    {
        PlayerMovement player = Game.Level(slot: 0);
        Game.Place(10.5f);
        // Dying at 10.5 and waiting 1.5 seconds for the respawn leaves one death for the finish to
        // draw.
        Engine.Wait(1.5f);
        Game.Place(232);
        Assert.True(Saved.completed);
        Assert.NotNull(Engine.Find("Finished"));
        Assert.Null(Engine.Find("DisplayInfo"));
        Assert.True(player.freezeMovement);
        Tilemap deaths = Game.Get<Tilemap>("Deaths");
        // The death at (10.5, 0.5) falls in cell (10, 0), and the stub tilemap stores a colour
        // only when LockColor was cleared first.
        Assert.Equal(Color.red, deaths.colors[new Vector3Int(10, 0, 0)]);

        GameObject camera = Camera.main.gameObject;
        Assert.Null(camera.GetComponent<CameraMovement>());
        float x = camera.transform.position.x;
        Engine.Hold(KeyCode.D);
        Engine.Wait(0.5f);
        // With CameraMovement removed, holding D pans the camera about 5 units in half a second,
        // and scrolling gives a field of view of 120.
        Assert.Equal(x + 5, camera.transform.position.x, 1);
        Engine.Scroll(-50);
        Assert.Equal(120, Camera.main.fieldOfView);
    }

    [Fact]
    public void FinishingALevelCountsUpToItsMedalThenContinueGoesToTheMap()
    {
        Game.Level();
        foreach (float x in new[] { 6f, 20f, 33f }) Game.Place(x);
        Game.Place(232);
        Assert.Equal(Medals.Gold, Saved.medal);
        Assert.Equal("Gold", Game.Get<Image>("Medal").sprite.name);
        Assert.Null(Engine.Find("Continue"));
        // The finish screen fills in over time: the medal shows at once, pickups and deaths by six
        // seconds, and the slider at 300 with the right medal after eight more, while Continue is
        // absent at first.
        Engine.Wait(6);
        Assert.Equal("Collected", Game.Get<Image>("Collected3").sprite.name);
        Assert.Equal("0 deaths", Game.Get<TMPro.TextMeshProUGUI>("DeathsText").text);
        Engine.Wait(8);
        Slider slider = Game.Get<Slider>("Slider");
        Assert.Equal(300, slider.value);
        Assert.Equal("Gold", Game.Get<Image>("RightMedal").sprite.name);

        Game.Find("FinishScreen").SetActive(false);
        Engine.Press(KeyCode.Escape);
        Game.Click("Continue");
        Assert.Equal("Map", SceneManager.GetActiveScene().name);

        PlayerMovement player = Game.Level();
        // A slower run, 130 seconds with 11 deaths and two pickups, leaves the slider below 60
        // after 14 seconds.
        Timer.instance.time = 130;
        for (int i = 0; i < 11; i++) player.deathPositions.Add(Vector2.zero);
        foreach (float x in new[] { 6f, 20f, 232f }) Game.Place(x);
        Engine.Wait(14);
        Assert.True(Game.Get<Slider>("Slider").value < 60);
    }

    [Fact]
    public void AltFinishSavesTheHiddenGoalAndNeverLowersTheMedal()
    {
        Game.Level();
        SaveLoadSystem.instance.Save(1, new Level(true, Medals.Silver, new int[2]));
        Game.Place(10.5f);
        Engine.Wait(1.5f);
        // The goal at (226, 4) marks both hidden and normal completion, and the Silver medal saved
        // beforehand stays even with a death in the run.
        Game.Place(226, 4);
        Assert.True(Saved.hiddenCompleted);
        Assert.True(Saved.completed);
        Assert.Equal(Medals.Silver, Saved.medal);
    }

    [Theory]
    [InlineData(59, 1, 3, Medals.Gold)]
    [InlineData(60, 1, 2, Medals.Silver)]
    [InlineData(119, 10, 1, Medals.Bronze)]
    [InlineData(120, 11, 2, Medals.None)]
    public void MedalAddsTheTimeDeathsAndPickupsScores(float time, int deaths, int pickups, Medals medal)
    {
        PlayerMovement player = Game.Level();
        Timer.instance.time = time;
        for (int i = 0; i < deaths; i++) player.deathPositions.Add(Vector2.zero);
        for (int i = 0; i < pickups; i++) LevelLoader.instance.collectables[i].GetComponent<Collectable>().SetCollected(true);
        Assert.Equal(medal, LevelLoader.instance.CalculateMedal());
    }
}
