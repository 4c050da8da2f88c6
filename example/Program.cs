// The host's part: loads the build's scenes on the engine stand-in, steps its frames, and does what
// a player's clicks and keys would, printing what the scripts changed after each step.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Scenes.Start();
Run("main menu", () => true);
Find<MainMenuManager>("Menu").StartGame();
Run("Play", () => true);
var player = GameObject.Find("Player").transform;
player.position = new Vector3(-6f, 0f, 0f);
// The player stands on the fire at (-6, 0) until 5.5 s of game time have passed since the start.
Run("by the barrel fire", () => Time.time > 5.5f);
player.position = new Vector3(-2f, 0f, 0f);
// (-2, 0) is the medicine's position, inside its 0.5 trigger.
Run("over the medicine", () => true);
foreach (var step in new[] { "Escape", "Escape again" })
{
    // Hold marks Escape as pressed for one frame's GetKeyDown, and releasing lets the next Hold
    // count as a new press, so each pass is one press.
    Input.Hold(KeyCode.Escape);
    Run(step, () => true);
    Input.Release(KeyCode.Escape);
}
Find<PlayerController>("Player").scarfOn = true;
// Three units right of the officer, inside his 4-unit trigger.
player.position = GameObject.Find("Officer").transform.position + new Vector3(3f, 0f, 0f);
Run("scarf on, in the officer's view", () => SceneManager.GetActiveScene().name == "Arrested");
Run("Arrested faded in", () => Find<Button>("Continue").interactable);
Find<BackgroundFader>("Fader").StartFadeIn();
Run("Continue", () => SceneManager.GetActiveScene().name == "MainMenu");
Find<MainMenuManager>("Menu").QuitGame();
Console.WriteLine($"== Quit: playing {Application.isPlaying}");

static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

static void Run(string step, Func<bool> done)
{
    // Always steps once, then keeps going while done is false, stopping after 1000 frames at most
    // if it never becomes true.
    for (int frame = 0; frame == 0 || !done() && frame < 1000; frame++) Engine.Step();
    // Only Level has a Camera, so elsewhere this is null and the line shows just the scene and
    // pause state.
    var cam = GameObject.Find("Camera")?.transform.position;
    Console.WriteLine($"== {step}: scene {SceneManager.GetActiveScene().name}, paused {GameManager.gm.paused}" + (cam == null ? "" :
        $", warmth {Find<Warmth>("Player").warmth:0.0}, medicine left {Find<PlayerController>("Player").medicineLeft}, camera ({cam?.x:0.00}, {cam?.y:0.00})"));
}
