// Stand-in for the Wwise sound engine: there is no audio device here, so each posted event is
// written to standard output with the name of the object that posted it.
using System;
using UnityEngine;

public static class AkSoundEngine
{
    public static void PostEvent(string eventName, GameObject gameObject) =>
        Console.WriteLine($"[sound] {eventName} ({gameObject.name})");
}
