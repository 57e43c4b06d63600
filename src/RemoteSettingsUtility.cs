/*
 * Keeps GeneralConfig in step with Unity Remote Settings. It loads once in Awake and again on each
 * Updated event, parsing the string stored under the config's own key.
 */
using UnityEngine;

public class RemoteSettingsUtility : MonoBehaviour
{
    private static RemoteSettingsUtility instance;
    public static RemoteSettingsUtility Instance
    {
        get { return instance; }
    }

    public GeneralGameConfig GeneralConfig;

    private void Awake()
    {
        instance = this;

        if (GeneralConfig == null)
        {
            GeneralConfig = ScriptableObject.CreateInstance<GeneralGameConfig>();
        }

        LoadGeneralConfig();
        RemoteSettings.Updated += LoadGeneralConfig;
    }

    private void LoadGeneralConfig()
    {
        string key = GeneralConfig.ConfigKey;
        // If the key is absent, the current config stays untouched rather than being reset.
        if (RemoteSettings.HasKey(key))
        {
            GeneralConfig.LoadGameConfig(RemoteSettings.GetString(key, string.Empty));
        }
    }
}
