/*
 * Holds the skin list. When the inspector leaves it empty, Awake fills it with one Color skin
 * followed by four Image skins with rising kill or play requirements.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinStore : MonoBehaviour
{
    private const int PlaceholderSize = 32;

    public List<Skin> Skins = new List<Skin>();

    private void Awake()
    {
        // A list already filled in the inspector is kept as is.
        if (Skins.Count > 0)
        {
            return;
        }

        Skins.Add(new Skin { name = "Classic", skinType = SkinType.Color });
        Skins.Add(CreateImageSkin("Smiley", new Color(1f, 0.76f, 0.03f), 0, 1));
        Skins.Add(CreateImageSkin("Star", new Color(0.13f, 0.59f, 0.95f), 5, 0));
        Skins.Add(CreateImageSkin("Ninja", new Color(0.2f, 0.2f, 0.2f), 20, 0));
        Skins.Add(CreateImageSkin("King", new Color(0.61f, 0.15f, 0.69f), 50, 0));
    }

    private Skin CreateImageSkin(string name, Color outlineColor, int requiredKills, int requiredPlays)
    {
        // Each sprite wraps a new 32 by 32 texture whose pixels are never set, pivoted at its
        // centre.
        Texture2D texture = new Texture2D(PlaceholderSize, PlaceholderSize, TextureFormat.ARGB32, false);
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, PlaceholderSize, PlaceholderSize), new Vector2(0.5f, 0.5f));

        return new Skin
        {
            name = name,
            skinType = SkinType.Image,
            skinSprite = sprite,
            outlineColor = outlineColor,
            requiredKills = requiredKills,
            requiredPlays = requiredPlays
        };
    }
}
