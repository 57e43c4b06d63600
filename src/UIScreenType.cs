/// <summary>
/// Identifies each UI screen, in order from First to Tutorial.
/// </summary>
public enum UIScreenType
{
    First,
    Menu,
    Game,
    Dead,
    Revive,
    Screenshot,
    StartOffer,
    Skins,
    Congrats,
    Tutorial
}
