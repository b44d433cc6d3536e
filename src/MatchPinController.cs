/*
 * Builds a row of draggable letter tiles that spell one word, shuffled, in the language at
 * languageIndex. Init stores the word index and the owning part, then builds at once if the game
 * is initialised or otherwise waits on onGameInit; releasing a tile reports the tile and its
 * letter back to the MatchGamePart.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MatchPinController : MonoBehaviour {

    [Range(0,5)]
    public int languageIndex;
    int wordIndex;
    public List<GameObject> letters = new List<GameObject>();
    RectTransform rectTransform;
    MatchGamePart matchGamePart;

    public void Init(int index, MatchGamePart part) {
        wordIndex = index;
        matchGamePart = part;
        rectTransform = GetComponent<RectTransform>();
        if(GameSettings.hasInit) {
            SetAsset();
        } else {
            GameSettings.onGameInit += SetAsset;
        }
    }
    void OnDestroy() {
        // Unsubscribing keeps a destroyed pin from being called by a later init.
        GameSettings.onGameInit -= SetAsset;
    }

    public void SetAsset() {
        for(int i=0; i<letters.Count; i++) {
            Destroy(letters[i]);
        }
        letters.Clear();
        string content = GameSettings.instance.GetWordString(languageIndex, wordIndex).ToLower();
        GameObject partReference = ResourcesManager.Load<GameObject>(AssetsPath.Objects, "MatchPin", -1);
        // Words of 13 or more characters are cut to their last space-separated segment.
        if(content.Length >= 13) {
            string[] buffer = content.Split(new string[] { " " }, System.StringSplitOptions.None);
            content = string.Empty;
            for(int i = 0; i < buffer.Length - 1; i++) {
                content += " " + buffer[i];
            }
            content = buffer[buffer.Length - 1];
        }
        Vector2 letterSize = rectTransform.sizeDelta;
        float width = letterSize.y;
        float sep = width*1.1547f*0.5f;
        // Inserting each index at a random position shuffles the letters; spaces and hyphens get
        // no tile, so "ice-cream" gives eight tiles.
        List<int> mask = new List<int>();
        for(int i=0; i<content.Length; i++) {
            char curr = content[i];
            if(curr == ' ' || curr == '-') {
                continue;
            }
            mask.Insert(Random.Range(0, mask.Count+1), i);
        }
        string temp = content;
        content = string.Empty;
        for(int i=0; i<mask.Count; i++) {
            content += temp[mask[i]];
        }
        for(int i=0; i<content.Length; i++) {
            string letter = content.Substring(i, 1);
            GameObject obj = Instantiate(partReference);
            RectTransform rectTransform = obj.GetComponent<RectTransform>();
            rectTransform.SetParent(this.rectTransform);
            rectTransform.localScale = Vector3.one;
            Image image = rectTransform.GetComponent<Image>();
            rectTransform.anchorMin = new Vector2(0.5f, 1f);
            rectTransform.anchorMax = new Vector2(0.5f, 0f);
            // Tiles are centered on the pin, sep apart, with odd positions dropped by one tile
            // height; five tiles span -2 sep to 2 sep.
            rectTransform.anchoredPosition = new Vector2(sep*i-sep*(content.Length-1)*0.5f, -width*(i%2));
            image.SetNativeSize();
            Text label = rectTransform.GetComponentInChildren<Text>();
            label.text = letter.ToUpper();
            DynamicUI dynamicUI = rectTransform.GetComponent<DynamicUI>();
            dynamicUI.ResetAnchor();
            // The lambda captures this iteration's tile and letter, so each tile reports itself.
            dynamicUI.onPointerUp.AddListener(() => {
                matchGamePart.OnReleasePin(rectTransform, letter);
            });
            letters.Add(obj);
        }
        // The pin's width becomes the distance between the outer tile centers.
        this.rectTransform.sizeDelta = new Vector2(sep * (content.Length - 1), this.rectTransform.sizeDelta.y);
    }

    public void PlaySound(string letter) {
        // Diacritics are stripped so accented letters share the plain letter's clip, spoken in the
        // learning language.
        AudioManager.NewSound("alphabet/" + LanguageManager.RemoveDiacritics(letter), AssetsPath.LocalizationAudio, true, Settings.learningLanguage);
    }
}
