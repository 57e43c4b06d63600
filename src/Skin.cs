/*
 * Serializable skin entry; zero requiredKills and zero requiredPlays make a skin unlocked from the
 * start.
 */
using System;
using UnityEngine;

[Serializable]
public class Skin
{
    public string name;
    public SkinType skinType;
    public Sprite skinSprite;
    public Color outlineColor = Color.white;
    public int requiredKills;
    public int requiredPlays;
}
