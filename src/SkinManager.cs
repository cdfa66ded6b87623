/*
 * Builds the skin shop grid from the skins list, one SkinItem per entry, with each entry's index
 * used as its id. Unlocked ids persist in PlayerPrefs as one string of "_id_" tokens. The default
 * "_0_" makes skin 0 unlocked from the start. The last selected id also persists, and its item's
 * tick is shown and kept for SkinItem to hide on the next selection.
 */
using GameAnalyticsSDK;
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class SkinInfo
{
    public Sprite sprite;
    public int price;
    public GameObject prefab;
}
public class SkinManager : MonoBehaviour
{

    public List<SkinInfo> skins;

    public Transform grid;
    public GameObject skinPrefab;
    public static SkinManager instance;
    public GameObject lastSelectedSkinTick;

    public string unlockedSkinIds
    {
        get
        {
            return PlayerPrefs.GetString("unlockedskins", "_0_");
        }
        set
        {
            PlayerPrefs.SetString("unlockedskins", value);
        }
    }
    public int lastSelectedSkinID
    {
        get
        {
            return PlayerPrefs.GetInt("lastSelectedSkin", 0);
        }
        set
        {
            PlayerPrefs.SetInt("lastSelectedSkin", value);
        }
    }

    public void setUnlocked(int id)
    {
        // Example: unlocking 3, then 12, yields "_0__3__12_". Unlocking an id twice appends a
        // duplicate token, which the Contains check still handles.
        unlockedSkinIds = unlockedSkinIds + "_" + id + "_";

    }

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        // The saved skin is applied before the grid is built, so it is in effect even if no item
        // matches it.
        GameManager.instance.setSkin(lastSelectedSkinID);
        for (int i = 0; i < skins.Count; i++)
        {
            GameObject g = Instantiate(skinPrefab);
            g.transform.SetParent(grid);
            // The scale is reset after parenting, since SetParent keeps the world scale by
            // default.
            g.transform.localScale = Vector3.one;
            // The surrounding underscores stop prefix matches. "_1_" does not match inside "_12_".
            bool isUnlocked = unlockedSkinIds.Contains("_" + i + "_");
            if (isUnlocked)
            {
                g.GetComponent<SkinItem>().ChangeButtonStatus(true);
            }
            if (lastSelectedSkinID == i)
            {
                lastSelectedSkinTick = g.GetComponent<SkinItem>().tick;
                lastSelectedSkinTick.SetActive(true);
            }
            // SetItem leaves the buttons alone, so the ChangeButtonStatus call above is what shows
            // the select button for unlocked skins.
            g.GetComponent<SkinItem>().SetItem(i, skins[i].sprite, skins[i].price, isUnlocked);
        }
    }
}
