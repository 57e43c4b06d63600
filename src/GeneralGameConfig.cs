/*
 * Holds the game's ad configuration as a ScriptableObject asset. LoadGameConfig decrypts an
 * AES-encrypted string with the stored key, parses the JSON into a wrapper and replaces gameConfig
 * with the wrapper's contents. If decryption or parsing fails, it logs the error and keeps the
 * current config.
 */
using System;
using UnityEngine;
using DalraVo.Security;

[CreateAssetMenu(fileName = "GeneralGameConfigAsset", menuName = "GeneralGameConfigAsset")]
public class GeneralGameConfig : ScriptableObject
{
    public readonly string ConfigKey = "GameConfigV1";
    private readonly string SecurityKey = "YOUR_CONFIG_AES_KEY";

    public GameConfig gameConfig = new GameConfig();

    [Serializable]
    private class GeneralGameData
    {
        /// <summary>
        /// JsonUtility needs a class whose field names match the JSON, so the payload is read
        /// through this wrapper.
        /// </summary>
        public GameConfig gameConfig = new GameConfig();

    }

    public void LoadGameConfig(string dataString)
    {
        string data = string.Empty;

        try
        {
            data = DalraVoSecurity.DecryptStringAES(dataString, SecurityKey); //DECRYPT THE JSON
        }
        catch (Exception e)
        {
            Debug.Log("GeneralGameConfig decrypt error : " + e.Message);
            // Returning here leaves gameConfig unchanged.
            return;
        }

        try
        {
            var convertedObject = JsonUtility.FromJson<GeneralGameData>(data);
            gameConfig = convertedObject.gameConfig;
        }
        catch(Exception e)
        {
            Debug.Log("GeneralGameConfig parse error : " + e.Message);
        }

    }

}


[System.Serializable]
public class GameConfig
{
    //INTERSTITIAL
    public InterstitialConfig interstitialConfig = new InterstitialConfig();

    //REWARDED
    public RewardedConfig rewardedConfig = new RewardedConfig();
}


[System.Serializable]
public class InterstitialConfig
{
    public int minShowTime = 0; //NOT USED FOR NOW
    public float minPlayTime = 0; //NOT USED FOR NOW
    /// <summary>
    /// By default this holds a single gap of zero.
    /// </summary>
    public int[] showGaps = new int[1];
    public int requestTime = 5;
}


[System.Serializable]
public class RewardedConfig
{
    public int[] showGaps = new int[1];
}
