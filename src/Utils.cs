/*
 * Builds the app's store page address by appending the running app's identifier.
 */
using UnityEngine;

public static class Utils
{
    public static string StorePageURL
    {
        get { return "https://play.google.com/store/apps/details?id=" + Application.identifier; }
    }
}
