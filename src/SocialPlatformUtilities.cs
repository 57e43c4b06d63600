/*
 * Opens the platform leaderboard UI through Unity's Social API.
 */
using UnityEngine;

public static class SocialPlatformUtilities
{
    public static void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
}
