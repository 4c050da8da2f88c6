/*
 * Builds each scene in code: each builder creates the objects, components and Inspector values its
 * scene needs, and Build pairs them with their names in build order. The engine loads entry 0, the
 * main menu, on its first step. Only MainMenu makes a GameManager, which the Level scripts reach
 * through GameManager.gm; Intro, Froze and the endings create no objects. Start clears that static
 * field and hands the list to the engine, and Make gives every object a position, a tag and, on
 * request, a circular trigger.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The build's scenes, each with its objects and Inspector values; the start and the tests load these.</summary>
public static class Scenes
{
    /// <summary>
    /// Order matters: the engine loads the first entry on its first step, and LoadScene by index
    /// counts from the top of this list.
    /// </summary>
    public static (string name, Action create)[] Build() => new (string, Action)[]
    {
        ("MainMenu", MainMenu), ("Level", Level), ("Arrested", Arrested),
        ("Intro", Empty), ("Froze", Empty), ("GoodEnding", Empty), ("BadEnding", Empty)
    };

    public static void Start((string, Action)[] build = null)
    {
        // The field is static, so without this an earlier run's manager would still be set when a
        // new run starts.
        GameManager.gm = null;
        Engine.Start(build ?? Build());
    }

    static void Empty() { }

    static GameObject Make(string name, float x = 0f, float y = 0f, string tag = "Untagged", float trigger = 0f)
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(x, y, 0f);
        // A radius of zero or less adds no collider at all, so such objects take part in no
        // trigger or line checks.
        if (trigger > 0f)
        {
            var c = o.AddComponent<Collider2D>();
            c.radius = trigger;
            c.isTrigger = true;
        }
        return o;
    }

    static void MainMenu()
    {
        var gm = Make("GameManager", tag: "GameController").AddComponent<GameManager>();
        (gm.MainMenu, gm.FirstLevel, gm.ArrestedLevel, gm.IntroLevel) = ("MainMenu", "Level", "Arrested", "Intro");
        (gm.FrozeLevel, gm.GoodEndingLevel, gm.BadEndingLevel) = ("Froze", "GoodEnding", "BadEnding");
        (gm.NPCMin, gm.NPCMax) = (new Vector2(-8f, -4f), new Vector2(8f, 4f));

        var menu = Make("Menu").AddComponent<MainMenuManager>();
        menu.FirstLevel = "Level";
        menu.PlayButton = menu.gameObject.AddComponent<Button>();
        menu.mainCanvasGroup = menu.gameObject.AddComponent<CanvasGroup>();
        menu.infoGameObject = Make("Info");
        menu.infoGameObject.SetActive(false);
    }

    static void Level()
    {
        var player = Make("Player", -10f, 0f, "Player");
        player.layer = LayerMask.NameToLayer("Player");
        player.AddComponent<PlayerController>();
        player.AddComponent<Warmth>().warmth = 50f;
        player.AddComponent<Collider2D>();

        var cam = Make("Camera").AddComponent<CameraFollow>();
        // Parented here, yet the tests expect the camera's parent to be null once the level runs.
        cam.transform.parent = player.transform;
        (cam.target, cam.minX, cam.maxX, cam.minY, cam.maxY) = (player.transform, -8f, 8f, -3f, 3f);

        // The fire's trigger reaches 1.5 units around (-6, 0), so a player standing at -6 is
        // inside it.
        Make("Fire", -6f, 0f, trigger: 1.5f).AddComponent<BarrelFire>().heatRate = 0.1f;
        Make("Medicine", -2f, 0f, trigger: 0.5f).AddComponent<MedicinePickUp>();

        var officer = Make("Officer", 6f, 0f, trigger: 4f);
        officer.layer = LayerMask.NameToLayer("Enemy");
        officer.AddComponent<Enemy>();
        // Linecast checks only colliders in this mask, so only colliders on the player's layer,
        // the player's own among them, can be hit or block the line.
        officer.AddComponent<EnemySightScript>().mask = 1 << player.layer;

        var ui = Make("UI", tag: "UIManager").AddComponent<UIManager>();
        ui.pauseMenu = Make("PauseMenu");
        ui.gameOverMenu = Make("GameOverMenu");
        ui.pauseMenu.SetActive(false);
        ui.gameOverMenu.SetActive(false);
        ui.coverImage = Make("Cover").AddComponent<Image>();
        // Starts empty; the tests expect an arrest to fill it to 1 before Arrested loads.
        ui.coverImage.fillAmount = 0f;
    }

    static void Arrested()
    {
        var fader = Make("Fader").AddComponent<BackgroundFader>();
        fader.gameObject.AddComponent<Image>();
        fader.continueButton = Make("Continue").AddComponent<Button>();
        fader.nextSceneType = SceneType.MainMenu;
    }
}
