/*
 * Fills a UI Text and a TextMesh with the word for key, in the interface language or in the
 * learning language.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetLocalizedText : MonoBehaviour
{
    public bool learningLanguage;
    public string key = string.Empty;

    void Awake ()
	{
        // Both events are subscribed whatever the flag, so either language change reloads the
        // text.
        ResourcesManager.onLanguageUpdate += SetText;
        Settings.onLearningLanguageUpdate += SetText;
        if(LanguageManager.ready)
            SetText();
	}

    void OnDestroy()
    {
        ResourcesManager.onLanguageUpdate -= SetText;
        Settings.onLearningLanguageUpdate -= SetText;
    }
    
	void SetText ()
	{
		Text text = GetComponent<Text>();
		if(text != null){
            if (!learningLanguage)
                text.text = LanguageManager.GetWord(key);
            else
                text.text = LanguageManager.GetWord(Settings.learningLanguage, key);
        }
        TextMesh txt = GetComponent<TextMesh>();
        if(txt != null)
        {
            if (!learningLanguage)
                txt.text = LanguageManager.GetWord(key);
            else
                txt.text = LanguageManager.GetWord(Settings.learningLanguage, key);
        }
	}
}
