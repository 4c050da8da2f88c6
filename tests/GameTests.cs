/*
 * xUnit tests that drive the example's scenes frame by frame and check the game's scripts by their
 * effects: active scene, console sound and log lines, time scale, warmth and positions. Open
 * builds one scene, optionally with extra setup spliced into its builder, and the tests then step
 * frames and read objects found by name. Console output is captured per test so that Count can
 * check how often a line was written.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine's state is static: each test starts the example's build afresh and opens one scene.
public class GameTests
{
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// xUnit makes a new instance for each test, so each test captures into its own empty writer.
    /// </summary>
    public GameTests() => Console.SetOut(log);

    static void Open(string scene, Action change = null)
    {
        var build = Scenes.Build();
        int i = Array.FindIndex(build, s => s.name == scene);
        // Added to the builder's delegate, so change runs right after that scene's own objects
        // exist, on each load of that scene.
        build[i].create += change;
        Scenes.Start(build);
        // The first step loads MainMenu, which makes the GameManager the other scenes rely on;
        // only then is the chosen scene requested, and the next step loads it.
        Steps();
        if (i == 0) return;
        SceneManager.LoadScene(scene);
        Steps();
    }

    static void Steps(int frames = 1)
    {
        for (int i = 0; i < frames; i++) Engine.Step();
    }

    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static Transform Player => GameObject.Find("Player").transform;
    static Transform Officer => GameObject.Find("Officer").transform;
    static string Active => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Splitting on the text gives one more piece than there are matches, so 2 matches give 3
    /// pieces and a count of 2.
    /// </summary>
    int Count(string text) => log.ToString().Split(text).Length - 1;

    [Fact]
    public void MainMenu_PlaysMusic_ShowsInfo_Plays_Quits()
    {
        Open("MainMenu", () => new GameObject("Bare").AddComponent<MainMenuManager>());
        Assert.Contains("[sound] Stop_Music (Menu)\n[sound] Play_Music (Menu)", log.ToString());
        // The bare manager has no play button set and must warn exactly once; the scene's own
        // manager must not warn.
        Assert.Equal(1, Count("SET THE PLAY BUTTON"));

        var menu = Find<MainMenuManager>("Menu");
        var group = menu.mainCanvasGroup;
        menu.EnableInfo();
        Assert.Equal((0f, false, false, true), (group.alpha, group.interactable, group.blocksRaycasts, menu.infoGameObject.activeSelf));
        menu.DisableInfo();
        Assert.Equal((1f, true, true, false), (group.alpha, group.interactable, group.blocksRaycasts, menu.infoGameObject.activeSelf));

        menu.StartGame();
        Steps();
        // StartGame loads the level on the next step and stops the menu music a second time.
        Assert.Equal(("Level", 2), (Active, Count("Stop_Music (Menu)")));
        menu.QuitGame();
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void GameManager_IsKeptOnce_IgnoresNpcCollisions_WarnsOfEmptyNames()
    {
        // Emptying IntroLevel must produce exactly one warning.
        Open("MainMenu", () => GameManager.gm.IntroLevel = "");
        Assert.Equal(1, Count("You forgot to specify a scene"));
        var first = GameManager.gm;
        first.LoadMainMenu();
        Steps();
        first.LoadLevel(SceneType.GameLevel);
        Steps();
        // Returning to MainMenu makes a new GameManager, yet the first must remain gm and Level's
        // load must be logged only once.
        Assert.Same(first, GameManager.gm);
        Assert.Equal(1, Count("OnSceneLoaded: Level"));

        // Moving the fire to the NPC layer must keep it from triggering with the player, so no
        // fire sound plays.
        GameObject.Find("Fire").layer = LayerMask.NameToLayer("NPC");
        Player.position = new Vector3(-6f, 0f, 0f);
        Steps(2);
        Assert.Equal(0, Count("Play_Fire"));
    }

    [Fact]
    public void Escape_PausesAndResumes_WithTheMenuOfTheSceneJustLoaded()
    {
        Open("Level");
        // ResetLevel reloads Level, so the pause menu is looked up after that load, from the new
        // UI.
        GameManager.gm.ResetLevel();
        Steps();
        var pauseMenu = Find<UIManager>("UI").pauseMenu;
        foreach (bool paused in new[] { true, false })
        {
            Input.Hold(KeyCode.Escape);
            Steps();
            Input.Release(KeyCode.Escape);
            // Each press toggles the pause flag, the pause menu and the time scale between 0 and
            // 1.
            Assert.Equal((paused, paused, paused ? 0f : 1f), (pauseMenu.activeSelf, GameManager.gm.paused, Time.timeScale));
        }
    }

    [Fact]
    public void GameOver_ShowsItsMenu_AndFreezesTime()
    {
        Open("Level");
        GameManager.gm.GameOver();
        Assert.Equal((true, 0f), (Find<UIManager>("UI").gameOverMenu.activeSelf, Time.timeScale));
    }

    [Fact]
    public void SceneChanges_LoadTheNamedScenes()
    {
        Open("Level");
        var gm = GameManager.gm;
        string[] names = { "MainMenu", "Intro", "Level", "Froze", "Arrested", "GoodEnding", "BadEnding" };
        foreach (SceneType type in Enum.GetValues<SceneType>())
        {
            gm.LoadLevel(type);
            Steps();
            Assert.Equal(names[(int)type], Active);
        }
        // SceneType runs from 0 to 6, so 7 is out of range.
        Assert.Throws<ArgumentOutOfRangeException>(() => gm.LoadLevel((SceneType)7));

        gm.LoadLevel(SceneType.GameLevel);
        Steps();
        Player.position = new Vector3(3f, 0f, 0f);
        gm.ResetLevel();
        Steps();
        // -10 is the player's starting x in the Level builder, so the reset rebuilt the scene.
        Assert.Equal(-10f, Player.position.x);
        gm.LoadMainMenu();
        Steps();
        Assert.Equal("MainMenu", Active);
        gm.QuitGame();
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void Fade_ClearsOverOneRealSecond_WhileTimeIsFrozen()
    {
        Open("Arrested");
        // Frozen game time leaves real time running, so the fade can only advance on real time.
        Time.timeScale = 0f;
        var image = Find<Image>("Fader");
        var button = Find<Button>("Continue");
        // 9 frames at 0.02 s are 0.18 s of real time, too early for any clearing.
        Steps(9);
        Assert.Equal(1f, image.color.a);
        // At 35 frames, 0.7 s, the alpha must be about halfway and the button still off.
        Steps(26);
        Assert.InRange(image.color.a, 0.4f, 0.6f);
        Assert.False(button.interactable);
        // At 65 frames, 1.3 s, the fade is over: alpha 0 and the button enabled.
        Steps(30);
        Assert.Equal((0f, true), (image.color.a, button.interactable));
    }

    [Fact]
    public void Continue_FadesToCovered_ThenLoadsTheNextScene()
    {
        Open("Arrested");
        // 70 frames let the opening fade finish before the closing one starts.
        Steps(70);
        Find<BackgroundFader>("Fader").StartFadeIn();
        Steps(25);
        Assert.InRange(Find<Image>("Fader").color.a, 0.4f, 0.6f);
        Assert.Equal("Arrested", Active);
        Steps(30);
        Assert.Equal(("MainMenu", 1), (Active, Count("Stop_Music (Fader)")));
    }

    [Fact]
    public void BarrelFire_WarmsThePlayerEachStepInside_WithItsSound_UpToTheMaximum()
    {
        Open("Level");
        var warmth = Find<Warmth>("Player");
        Player.position = new Vector3(-6f, 0f, 0f);
        Steps(10);
        Assert.Equal(1, Count("[sound] Play_Fire (Fire)"));
        // 50.9 is 50 plus nine gains of heatRate 0.1, one for each frame inside the trigger after
        // the first.
        Assert.Equal(50.9f, warmth.warmth, 3);
        Player.position = new Vector3(-10f, 0f, 0f);
        Steps();
        Assert.Equal(1, Count("[sound] Stop_Fire (Fire)"));
        Assert.Equal(50.9f, warmth.warmth, 3);

        // Adjustments clamp: 50.9 - 80 stops at 0, and 0 + 150 stops at maxWarmth, 100.
        warmth.AdjustWarmth(-80f);
        Assert.Equal(0f, warmth.warmth);
        warmth.AdjustWarmth(150f);
        Assert.Equal(warmth.maxWarmth, warmth.warmth);
    }

    [Fact]
    public void Medicine_AddsOne_AndIsGone()
    {
        Open("Level");
        Player.position = new Vector3(-2f, 0f, 0f);
        // (-2, 0) is the medicine's position; three frames let its trigger fire and the pickup be
        // removed.
        Steps(3);
        Assert.Equal(1, Find<PlayerController>("Player").medicineLeft);
        Assert.Null(GameObject.Find("Medicine"));
    }

    [Fact]
    public void Camera_FollowsAhead_Damped_WithinItsBounds()
    {
        Open("Level");
        var cam = GameObject.Find("Camera").transform;
        Assert.Null(cam.parent);
        Steps(150);
        // After 3 s the camera sits at x -5, 5 units ahead of the player at -10 facing right, with
        // z at -10.
        Assert.Equal((-5f, 0f, -10f), (MathF.Round(cam.position.x, 3), cam.position.y, cam.position.z));

        Player.localScale = new Vector3(-1f, 1f, 1f);
        Steps(100);
        // Facing left would put the camera at -15, so it is held at minX, -8.
        Assert.Equal(-8f, cam.position.x);

        Player.position = new Vector3(10f, 10f, 0f);
        Player.localScale = new Vector3(1f, 1f, 1f);
        Steps();
        // One frame after the player jumps to (10, 10), the damped camera has moved only between
        // 0.01 and about 0.1 from (-8, 0).
        Assert.InRange(((Vector2)cam.position - new Vector2(-8f, 0f)).magnitude, 0.01f, 0.1001f);
        Steps(300);
        // Then it settles at the bounds' corner, maxX 8 and maxY 3.
        Assert.Equal((8f, 3f), (cam.position.x, cam.position.y));
    }

    [Fact]
    public void Camera_Shake_JittersWithinItsIntensity_UntilItDecays()
    {
        Open("Level");
        var cam = GameObject.Find("Camera").transform;
        Steps(150);
        Find<CameraFollow>("Camera").Shake(0.5f, 0.25f);
        Steps();
        // One frame into a 0.5 shake, the camera is off its rest point (-5, 0) by more than zero
        // and at most the intensity, with z unchanged.
        Assert.InRange(((Vector2)cam.position - new Vector2(-5f, 0f)).magnitude, 1e-6f, 0.5f);
        Assert.Equal(-10f, cam.position.z);
        Steps(300);
        // After 6 more seconds the shake has died away.
        Assert.InRange(((Vector2)cam.position - new Vector2(-5f, 0f)).magnitude, 0f, 1e-3f);
    }

    // The officer stands still at (6, 0), facing right; the player stands 2 units in front of him.
    static EnemySightScript Watch(Action change = null)
    {
        // Speed 0 is set after the builder runs, so the NPC Update, which moves by speed ×
        // deltaTime, leaves him in place.
        Open("Level", () => GameObject.Find("Officer").GetComponent<Enemy>().speed = 0f);
        Player.position = new Vector3(8f, 0f, 0f);
        change?.Invoke();
        Steps(2);
        return Find<EnemySightScript>("Officer");
    }

    [Fact]
    public void Sight_SpotsThePlayerInFront_AndTurnsWithE()
    {
        var sight = Watch();
        Assert.True(sight.PlayerSpotted);
        Input.Hold(KeyCode.E);
        // With E held for 15 frames the officer turns 15 degrees, read back from right.x, and the
        // player leaves his sight.
        Steps(15);
        Assert.False(sight.PlayerSpotted);
        Assert.Equal(15f, MathF.Acos(Officer.right.x) * 180f / MathF.PI, 2);
    }

    [Fact]
    public void Sight_MissesThePlayer_OutsideTheCone_OutOfRange_OrBehindAnotherCollider()
    {
        // (7, 1) lies 45 degrees off his facing, outside the cone.
        Assert.False(Watch(() => Player.position = new Vector3(7f, 1f, 0f)).PlayerSpotted);
        var sight = Watch();
        // (11, 0) is 5 units ahead, out of range.
        Player.position = new Vector3(11f, 0f, 0f);
        Steps(2);
        Assert.False(sight.PlayerSpotted);
        Assert.False(Watch(() =>
        {
            // On the Player layer the crate is in the mask; the line from (6, 0) meets it at x
            // 6.8, before the player's collider at 7.5.
            var crate = new GameObject("Crate") { layer = LayerMask.NameToLayer("Player") };
            crate.transform.position = new Vector3(7f, 0f, 0f);
            crate.AddComponent<Collider2D>().radius = 0.2f;
        }).PlayerSpotted);

        // Without the scarf, a spotted player within reach is not arrested.
        sight = Watch(() => Player.position = new Vector3(7f, 0f, 0f));
        Steps(60);
        // 60 frames, 1.2 s, leave the player spotted, the level loaded and time at full speed.
        Assert.Equal((true, "Level", 1f), (sight.PlayerSpotted, Active, Time.timeScale));
    }

    [Fact]
    public void Patrol_WalksToAPoint_ThenStaysInsideTheBounds()
    {
        Open("Level");
        GameManager.gm.NPCMin = new Vector2(1f, 1f);
        GameManager.gm.NPCMax = new Vector2(2f, 2f);
        Steps(50);
        // He walks toward the unset nextPoint, the origin, at 2 units/s: 51 frames (the loading
        // frame plus 50) × 0.02 s × 2 = 2.04, taking x from 6 to 3.96.
        Assert.Equal(3.96f, Officer.position.x, 3);
        // By then he has reached the origin and picks points in the box, so from here on he stays
        // inside it.
        Steps(300);
        for (int i = 0; i < 200; i++, Steps())
        {
            Assert.InRange(Officer.position.x, 1f, 2f);
            Assert.InRange(Officer.position.y, 1f, 2f);
        }
    }

    [Fact]
    public void Chase_FollowsTheScarfedPlayer_WithTheVoiceOnce_UntilSightIsLost()
    {
        Open("Level");
        Find<PlayerController>("Player").scarfOn = true;
        Steps(250);
        Player.position = Officer.position + new Vector3(3.5f, 0f, 0f);
        Steps(3);
        float gap = Vector3.Distance(Player.position, Officer.position);
        Steps(10);
        // Ten frames of chase close the gap by 0.4: 10 × 0.02 s × speed 2.
        Assert.Equal(gap - 0.4f, Vector3.Distance(Player.position, Officer.position), 3);
        Assert.Equal(1, Count("Play_Police_voice"));

        Player.position = Player.position + new Vector3(0f, 0.3f, 0f);
        Steps(2);
        var from = Officer.position;
        var toPlayer = Player.position - from;
        toPlayer.Normalize();
        Steps();
        // Scaled by 25, that is 1 / (0.02 × 2), one frame's move has length 1 along the unit
        // vector to the player, so he heads straight at the player.
        Assert.Equal(1f, Vector3.Dot((Officer.position - from) * 25f, toPlayer), 3);

        // 9 units above is out of sight, which ends the chase; returning in front starts it again
        // with a second voice line.
        Player.position = Officer.position + new Vector3(0f, 9f, 0f);
        Steps(3);
        Player.position = Officer.position + new Vector3(3.5f, 0f, 0f);
        Steps(3);
        Assert.Equal(2, Count("Play_Police_voice"));
    }

    [Fact]
    public void Arrest_FillsTheCoverOverOneRealSecond_ThenLoadsArrested_WithTimeRunning()
    {
        Watch(() =>
        {
            Find<PlayerController>("Player").scarfOn = true;
            Player.position = new Vector3(7f, 0f, 0f);
        });
        var cover = Find<UIManager>("UI").coverImage;
        // 27 frames, 0.54 s of real time, after the arrest begins, time is frozen and the cover
        // about half full.
        Steps(27);
        Assert.Equal(0f, Time.timeScale);
        Assert.InRange(cover.fillAmount, 0.4f, 0.6f);
        float fill = 0f;
        // Records the fill up to the last frame before Arrested loads.
        for (; Active == "Level"; Steps()) fill = cover.fillAmount;
        // The fill ends at 1, and the new scene runs at time scale 1.
        Assert.Equal((1f, 1f), (fill, Time.timeScale));
    }
}
