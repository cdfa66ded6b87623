/*
 * Represents one shop entry. SetItem stores its id, price and unlocked state and shows the sprite
 * and price. ChangeButtonStatus swaps which of the buy or select buttons is visible. Buying an
 * unlocked skin just selects it. Otherwise, with enough gold, buying unlocks the skin, records it
 * through SkinManager, charges GameManager and selects it. Selecting hides the tick stored on
 * SkinManager, stores this item's id and tick there, shows this tick and applies the skin.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : MonoBehaviour
{
    public Image skinImage;
    public TextMeshProUGUI priceText;
    int id,price;
    bool unlocked;

    Sprite image;

    public GameObject buyButton, selectButton,tick;

    public void SetItem(int id, Sprite image, int price, bool unlocked)
    {
        this.price = price;
        this.id = id;
        this.unlocked = unlocked;
        this.image = image;
        skinImage.sprite = image;
        priceText.text = price.ToString();

    }
    public void ChangeButtonStatus(bool unlocked)
    {
        if (unlocked)
        {
            buyButton.SetActive(false);
            selectButton.SetActive(true);
        }
        else
        {
            buyButton.SetActive(true);
            selectButton.SetActive(false);
        }
    }

    public void BuySkin()
    {
        if (unlocked)
        {
            SelectSkin();
        }
        else if (GameManager.instance.golds >= price)
        {
            unlocked = true;
            ChangeButtonStatus(true);
            SkinManager.instance.setUnlocked(id);
            GameManager.instance.purchaseSkin(price);
            SelectSkin();
        }
    }

    public void deselectLastSkin()
    {
        SkinManager.instance.lastSelectedSkinTick.SetActive(false);
    }
    public void SelectSkin()
    {
        deselectLastSkin();
        // Assigning this property also saves the id to PlayerPrefs.
        SkinManager.instance.lastSelectedSkinID = id;
        SkinManager.instance.lastSelectedSkinTick = tick;
        tick.SetActive(true);
        GameManager.instance.setSkin(id);
    }
}
