/*
 * Tracks skin unlocks in PlayerPrefs, keyed by index into the SkinStore list held by GameManager.
 * CheckItems unlocks each locked skin whose kill and play requirements are met, adds its index to
 * IndexList and increments the unlocked-skin count.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinCollection : MonoBehaviour
{
    private static SkinCollection instance;
    public static SkinCollection Instance
    {
        get { return instance; }
    }

    public List<int> IndexList = new List<int>();

    public Skin SelectedSkin
    {
        get { return GameManager.Instance.SkinStore.Skins[GameManager.Instance.SelectedSkinIndex]; }
    }

    private void Awake()
    {
        instance = this;
    }

    public bool IsUnlocked(int index)
    {
        Skin skin = GameManager.Instance.SkinStore.Skins[index];
        // Free skins count as unlocked without a stored flag, so CheckItems never records them.
        return (skin.requiredKills == 0 && skin.requiredPlays == 0) || PlayerPrefs.GetInt("SkinUnlocked_" + index, 0) == 1;
    }

    public void CheckItems()
    {
        List<Skin> skins = GameManager.Instance.SkinStore.Skins;

        for (int i = 0; i < skins.Count; i++)
        {
            if (!IsUnlocked(i) && ScoreManager.TotalKillCount >= skins[i].requiredKills && DataManager.TotalPlayCount >= skins[i].requiredPlays)
            {
                PlayerPrefs.SetInt("SkinUnlocked_" + i, 1);
                IndexList.Add(i);
                DataManager.UnlockedSkinCount++;
            }
        }
    }
}
