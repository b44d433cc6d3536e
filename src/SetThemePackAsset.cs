/*
 * Shows the current game word from GameSettings: its text in the chosen language on a Text, and
 * its sprite on an Image. Sprites use a static reference count, and the last user to be destroyed
 * unloads them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SetThemePackAsset : MonoBehaviour 
{
	[Range (0, 5)] public int languageIndex = 0;

    Sprite sprite;

    /// <summary>
    /// A separate count from SetCustomThemePackImage, so each class unloads sprites by its own
    /// count only.
    /// </summary>
    static Dictionary<Sprite, int> usedSprites = new Dictionary<Sprite, int>();

    void Awake ()
	{
        if (GameSettings.hasInit)
            SetAsset();
        else
            GameSettings.onGameInit += SetAsset;
	}

    void OnDestroy()
    {
        GameSettings.onGameInit -= SetAsset;

        if (sprite != null && usedSprites.ContainsKey(sprite))
        {
            if (usedSprites[sprite] > 1)
            {
                usedSprites[sprite]--;
            }
            else
            {
                usedSprites.Remove(sprite);
                ResourcesManager.Unload(sprite);
            }
        }
    }

    /// <summary>
    /// Loads proper asset
    /// </summary>
    public void SetAsset ()
	{
		Text text = GetComponent<Text> ();
		if (text != null) 
		{
			// languageIndex picks which language's spelling of the word is shown. The same index
			// also picks the audio in PlaySound.
			text.text = GameSettings.instance.GetWordString(languageIndex);
		}

		Image img = GetComponent<Image> ();
		if (img != null) 
		{
            sprite = GameSettings.instance.GetWordSprite();
            if (sprite != null)
            {
                img.sprite = sprite;
                if (!usedSprites.ContainsKey(sprite))
                    usedSprites.Add(sprite, 1);
                else
                    usedSprites[sprite]++;
            }
        }
	}

	public void PlaySound () 
	{
		GameSettings.instance.PlayWordAudioUnique(languageIndex);
	}
}
