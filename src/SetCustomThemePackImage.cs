/*
 * Puts a theme-pack cover or a random word thumbnail on an Image once ThemePackController is
 * ready. A static reference count is shared by every instance. Destroying the last user of a
 * sprite unloads it, except for closed covers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SetCustomThemePackImage : MonoBehaviour 
{
	public enum ImageMode { OpenCover, ClosedCover, RandomObject}
	public ImageMode mode = ImageMode.RandomObject;
    Sprite sprite;

    /// <summary>
    /// Shared by every instance and counts how many objects show each sprite right now.
    /// </summary>
    static Dictionary<Sprite, int> usedSprites = new Dictionary<Sprite, int>();

    void Awake () 
	{
        // If the controller is not ready, the load waits for its init event. OnDestroy removes
        // that handler.
        if (ThemePackController.hasInit)
            SetAsset();
        else
            ThemePackController.onControllerInit += SetAsset;
	}

    void OnDestroy()
    {
        ThemePackController.onControllerInit -= SetAsset;

        if (sprite != null && usedSprites.ContainsKey(sprite))
        {
            if (usedSprites[sprite] > 1)
            {
                usedSprites[sprite]--;
            }
            else
            {
                usedSprites.Remove(sprite);
                // Closed-cover sprites are never unloaded here, even when no longer used.
                if (mode != ImageMode.ClosedCover)
                {
                    ResourcesManager.Unload(sprite);
                }
            }
        }
    }

    public void SetAsset()
    {
        Image img = GetComponent<Image>();
        if (img != null)
        {
            if (mode == ImageMode.OpenCover)
            {
                sprite = ResourcesManager.Load<Sprite>(AssetsPath.ThemePacksAssets, GameSettings.selectedPacks + "_unlocked");
            }
            else if (mode == ImageMode.ClosedCover)
            {               
                sprite = ResourcesManager.Load<Sprite>(AssetsPath.ThemePacksAssets, GameSettings.selectedPacks + "_locked");
            }
            else if (mode == ImageMode.RandomObject)
            {
                ThemePack pack = ThemePackController.instance.GetPackage(GameSettings.selectedPacks);
                if (pack != null)
                {
                    // Starts at a random word and steps on until it finds a thumbnail not already
                    // on screen. If the pack has no unused words, the last one tried is kept.
                    int start = Random.Range(0, pack.words.Count), tried = 0;
                    do
                    {
                        sprite = ResourcesManager.Load<Sprite>(AssetsPath.ThemePacksAssets, GameSettings.selectedPacks + "/" + 
                            pack.words[(start + tried) % pack.words.Count].id + "_thumb");
                    }
                    while (sprite != null && usedSprites.ContainsKey(sprite) && ++tried < pack.words.Count);
                }
            }
			if (sprite != null) {
				img.sprite = sprite;
                // Counted even when already shown elsewhere, so each OnDestroy takes back exactly
                // one count.
                if (!usedSprites.ContainsKey(sprite))
                    usedSprites.Add(sprite, 1);
                else
                    usedSprites[sprite]++;
			}
		}
	}
}
