/*
 * Loads a localized sprite by key into an Image and a SpriteRenderer on the same object. It
 * reloads when the interface language or, with learningLanguage set, the learning language
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetLocalizedImage : MonoBehaviour
{
    public bool learningLanguage;
    public string key = string.Empty;

    void Awake ()
	{
        // Only one event is subscribed, chosen by the flag. Changing the flag later leaves the
        // wrong handler in place.
        if (!learningLanguage)
            ResourcesManager.onLanguageUpdate += SetTexture;
        else
            Settings.onLearningLanguageUpdate += SetTexture;
        // If the language data is not ready yet, the first image comes only from a later language
        // event.
        if (LanguageManager.ready)
            SetTexture();
	}
    void OnDestroy()
    {
        if (!learningLanguage)
            ResourcesManager.onLanguageUpdate -= SetTexture;
        else
            Settings.onLearningLanguageUpdate -= SetTexture;
    }
	void SetTexture ()
	{
		Image img = GetComponent<Image>();
		if(img != null){
            if (!learningLanguage)
                img.sprite = ResourcesManager.Load<Sprite>(AssetsPath.LocalizationTextures, key);
            else
                img.sprite = ResourcesManager.Load<Sprite>(AssetsPath.LocalizationTextures, key, Settings.learningLanguage);
        }
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            if (!learningLanguage)
                sr.sprite = ResourcesManager.Load<Sprite>(AssetsPath.LocalizationTextures, key);
            else
                sr.sprite = ResourcesManager.Load<Sprite>(AssetsPath.LocalizationTextures, key, Settings.learningLanguage);
        }
	}
}
