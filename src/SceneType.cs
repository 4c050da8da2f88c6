/// <summary>
/// Scenes to load; the tests map each value by position to a build name.
/// </summary>
public enum SceneType
{
    MainMenu,
    IntroScene,
    GameLevel,
    Froze,
    Arrested,
    GoodEnding,
    BadEnding
}
