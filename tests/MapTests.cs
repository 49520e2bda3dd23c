/*
 * Drives the map scene end to end through the simulated engine. Each test boots, starts a new game
 * and lets an optional callback write level progress into the save system. It then loads the map
 * and checks the camera, the level buttons, the side panel and the pause screen. Saves are written
 * in the callback because the map reads them only when it loads afterwards.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
    /// <summary>Opens the map on a new game whose save the setup may change first.</summary>
    private static void Map(System.Action<SaveLoadSystem> setup = null)
    {
        Scenes.Boot();
        Game.Click("NewGame");
        Game.Click("Start");
        setup?.Invoke(SaveLoadSystem.instance);
        Scenes.Load("Map");
    }

    [Fact]
    public void MapCameraOpensWhereItWasLeftAndWasdPansAndZoomsWithinLimits()
    {
        Map();
        Transform camera = Camera.main.transform;
        // A new game stores the camera at (-5,-10,-10), so the map must open at that spot.
        Assert.Equal(new Vector3(-5, -10, -10), camera.position);
        Engine.Hold(KeyCode.D);
        Engine.Hold(KeyCode.W);
        // Holding D and W for one second moves the camera from (-5,-10) to (5,0). That is 10 units
        // per second on each axis, and z does not change.
        Engine.Wait(1);
        Engine.Release(KeyCode.D);
        Engine.Release(KeyCode.W);
        Assert.True(camera.position == new Vector3(5, 0, -10));
        // An out-of-range position, z included, is pulled back on the next step. Here it lands at
        // x 100, y -100, with z fixed at -10.
        camera.position = new Vector3(300, -300, 4);
        Engine.Step();
        Assert.Equal(new Vector3(100, -100, -10), camera.position);

        // Scrolling moves the field of view against the wheel. A scroll of +2 lands at 40, and the
        // large -20 stops at the 120 limit instead of going past it.
        Engine.Scroll(2);
        Assert.Equal(40, Camera.main.fieldOfView);
        Engine.Scroll(-20);
        Assert.Equal(120, Camera.main.fieldOfView);

        // Loading the map sets a zero time scale back to 1. It also restores the last clamped
        // camera position, not the new-game default.
        Time.timeScale = 0;
        Scenes.Load("Map");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(new Vector3(100, -100, -10), Camera.main.transform.position);
    }

    [Fact]
    public void LevelsUnlockByCompletionAndTheAltPathByTheHiddenGoal()
    {
        Map();
        Assert.NotNull(Engine.Find("Level0"));
        Assert.Null(Engine.Find("Level1"));
        // Completing level 0 reveals Level1. Completing level 1 alone does not reveal Level2, but
        // the fifth argument, the hidden-goal flag, does, even with completed set to false.
        Map(saves => saves.Save(0, true, Medals.None, Vector2.zero));
        Assert.NotNull(Engine.Find("Level1"));
        Assert.Null(Engine.Find("Level2"));
        Map(saves => saves.Save(1, true, Medals.None, Vector2.zero));
        Assert.Null(Engine.Find("Level2"));
        Map(saves => saves.Save(1, false, Medals.None, Vector2.zero, true));
        Assert.NotNull(Engine.Find("Level2"));
    }

    [Fact]
    public void LevelButtonsTakeTheColourOfTheirProgressAndMedal()
    {
        Map(saves =>
        {
            saves.Save(0, true, Medals.None, Vector2.zero);
            saves.Save(1, true, Medals.Gold, Vector2.zero, true);
        });
        // A completed level with no medal shows green, and a gold medal shows (1, 0.84, 0) in
        // place of the completed colour. Level2, with no progress written, stays white.
        Assert.Equal(Color.green, Game.Get<SpriteRenderer>("Level0").color);
        Assert.Equal(new Color(1, 0.84f, 0), Game.Get<SpriteRenderer>("Level1").color);
        Assert.Equal(Color.white, Game.Get<SpriteRenderer>("Level2").color);
    }

    [Fact]
    public void ClickingALevelOpensItsPanelAndPlayLoadsIt()
    {
        Map(saves => saves.Save(0, true, Medals.Silver, Vector2.zero));
        // Level1 has no saved medal, so it shows the NoMedal sprite. Opening a panel also stores
        // that level's index in PlayerPrefs under level.
        Game.Click("Level1");
        Assert.Equal("Level 1", Game.Get<TextMeshProUGUI>("Title").text);
        Assert.Equal("Snow, a boss and an earthquake.", Game.Get<TextMeshProUGUI>("Description").text);
        Assert.Equal("NoMedal", Game.Get<Image>("Medal").sprite.name);
        Assert.Equal(1, PlayerPrefs.GetInt("level"));
        Game.Click("Level0");
        Assert.Equal("Silver", Game.Get<Image>("Medal").sprite.name);
        // Escape closes the side panel rather than pausing.
        Engine.Press(KeyCode.Escape);
        Assert.Null(Engine.Find("SidePanel"));

        Game.Click("Level1");
        Game.Click("Play");
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EscapePausesTheMapAndResumeOrMenuLeavesThePause()
    {
        Map();
        // With the panel open, the first Escape only closes it. The test waits 0.3 s before the
        // Escape that opens the pause screen, and the next Escape closes it again.
        Game.Click("Level0");
        Engine.Press(KeyCode.Escape);
        Assert.Null(Engine.Find("PauseScreen"));
        Engine.Wait(0.3f);
        Engine.Press(KeyCode.Escape);
        Assert.NotNull(Engine.Find("PauseScreen"));
        Engine.Press(KeyCode.Escape);
        Assert.Null(Engine.Find("PauseScreen"));
        Engine.Press(KeyCode.Escape);
        // Resume and Menu both leave the pause, and Menu also loads the Main scene.
        Game.Click("Resume");
        Assert.Null(Engine.Find("PauseScreen"));
        Engine.Press(KeyCode.Escape);
        Game.Click("Menu");
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
    }
}
