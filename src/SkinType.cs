/// <summary>
/// Color skins draw the unit's default sprite; Image skins draw skinSprite.
/// </summary>
public enum SkinType
{
    Color,
    Image
}
