/*
 * Holds game-wide tuning numbers, a colour palette, a name list and the saved player name on one
 * scene component, which publishes itself as the static Instance in Awake. Instance stays null
 * until that Awake has run. Each later Values component's Awake replaces it, so the last one woken
 * wins.
 */
using System.Collections.Generic;
using UnityEngine;

public class Values : MonoBehaviour
{
    private static Values instance;
    public static Values Instance
    {
        get { return instance; }
    }

    public float AreaSize = 60f;

    public Color[] Colors = new Color[]
    {
        new Color(0.96f, 0.26f, 0.21f), new Color(0.62f, 0.12f, 0.10f),
        new Color(0.13f, 0.59f, 0.95f), new Color(0.05f, 0.33f, 0.60f),
        new Color(0.30f, 0.69f, 0.31f), new Color(0.16f, 0.42f, 0.17f),
        new Color(1.00f, 0.76f, 0.03f), new Color(0.70f, 0.50f, 0.00f),
        new Color(0.61f, 0.15f, 0.69f), new Color(0.36f, 0.07f, 0.42f),
        new Color(1.00f, 0.34f, 0.13f), new Color(0.68f, 0.19f, 0.05f),
        new Color(0.00f, 0.74f, 0.83f), new Color(0.00f, 0.45f, 0.51f),
        new Color(0.91f, 0.12f, 0.39f), new Color(0.58f, 0.06f, 0.24f)
    };

    public List<string> Names = new List<string>
    {
        "Blobby", "Dotty", "Pixel", "Nova", "Comet", "Bubbles", "Zigzag", "Orbit", "Pebble", "Quark",
        "Muncher", "Speedy", "Chomp", "Sparky", "Twister", "Glimmer", "Rocket", "Nibbles", "Vortex", "Marble"
    };

    public int LevelPoint = 20;
    public float UnitSpeed = 3f;
    public float UnitBoostedSpeed = 6f;
    public float InitialCameraSize = 6f;
    public float CameraZoomFactor = 0.5f;
    public float LodDistance = 1.5f;

    /// <summary>
    /// Goes straight to PlayerPrefs on every get and set, with no cached copy; when nothing is
    /// saved under PlayerName, the getter returns "Player".
    /// </summary>
    public string PlayerName
    {
        get { return PlayerPrefs.GetString("PlayerName", "Player"); }
        set { PlayerPrefs.SetString("PlayerName", value); }
    }

    private void Awake()
    {
        instance = this;
    }
}
