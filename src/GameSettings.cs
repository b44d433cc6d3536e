/*
 * Holds the shared word list for a game: Init turns a comma-separated set of theme pack ids into
 * shuffled word parts, orders the available languages with the learning language first, marks the
 * game as initialised, fires the one-shot init callback and calls StartGame, which subclasses
 * override. Later calls read words, sprites and audio by word index or by a language position in
 * that order. The static instance is the last awakened one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameSettings : MonoBehaviour {

    public static GameSettings instance;

    protected int currentIndex = 0;
    public delegate void GameInitHandler();
    public static GameInitHandler onGameInit;
    public static bool hasInit = false;
    public static string selectedPacks = string.Empty;

    protected RectTransform currentPartObject;
    public RectTransform rectTransform { get; protected set; }

    public List<Part> gameParts = new List<Part>();
    [HideInInspector]
    public List<RectTransform> objectParts = new List<RectTransform>();
    protected List<string> languageOrder = new List<string>();

    public Part currentPart { get {
            return gameParts[currentIndex];
        } }
    /// <summary>
    /// Builds the asset key as pack id, slash, word id, e.g. pack animals with word cat gives
    /// animals/cat.
    /// </summary>
    public string PackPlusId(int index) {
        return gameParts[index].themePack+"/"+gameParts[index].id;
    }

    protected virtual void Awake() {
        instance = this;
        rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Clearing hasInit makes controllers that check it subscribe to onGameInit again instead of
    /// reading words at once.
    /// </summary>
    protected virtual void OnDestroy() {
        hasInit = false;
    }

    public virtual void Init() {
        Init(selectedPacks);
    }
    public virtual void Init(string selectedPacks) {
        gameParts.Clear();
        List<ThemePack> packs = ThemePackController.instance.packList;
        // Spaces are removed and empty entries dropped, so "a, ,b" yields a and b; an id listed
        // twice adds its pack's words twice.
        selectedPacks = selectedPacks.Replace(" ", string.Empty);
        string[] id = selectedPacks.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i=0; i<id.Length; i++) {
            for(int j = 0; j < packs.Count; j++) {
                if(id[i] == packs[j].id) {
                    gameParts.AddRange(Part.ExtractFromThemePack(packs[j]));
                }
            }
        }
        ShuffleList();
        currentIndex = 0;
        // Appends one null slot per word so objectParts can be indexed by word index.
        objectParts.AddRange(new RectTransform[gameParts.Count]);

        string mainLang = Settings.learningLanguage;
        string nativeLang = ResourcesManager.GetStoredSystemLanguage();
        languageOrder.Clear();
        languageOrder.AddRange(ResourcesManager.availableLanguages.ToArray());
        List<int> orderList = new List<int>(ResourcesManager.availableLanguagesOrder.ToArray());
        int count = languageOrder.Count;
        // The native language gets -1 and the learning language -2; if they are the same language,
        // -2 wins because it is assigned second.
        for (int i = 0; i < count; i++) {
            if(languageOrder[i] == nativeLang) {
                orderList[i] = -1;
            }
            if (languageOrder[i] == mainLang) {
                orderList[i] = -2;
            }
        }
        bool varying = true;
        // Bubble sort by ascending order value, swapping each language together with its value;
        // equal values keep their order, and with non-negative stored values the learning language
        // ends at index 0 and the native one at index 1.
        while (varying) {
            varying = false;
            for(int i = 1; i < count; i++) {
                if (orderList[i] < orderList[i - 1]) {
                    varying = true;
                    string tempLa = languageOrder[i];
                    int tempOr = orderList[i];
                    languageOrder[i] = languageOrder[i-1];
                    orderList[i] = orderList[i - 1];
                    languageOrder[i-1] = tempLa;
                    orderList[i-1] = tempOr;
                }
            }
        }
        hasInit = true;
        // Subscribers run once and the list is then cleared; callers arriving after hasInit is set
        // must act directly.
        if(onGameInit != null) {
            onGameInit();
            onGameInit = null;
        }
        StartGame();
    }
    protected virtual void StartGame() {

    }


    public Sprite GetWordSprite() {
        return ResourcesManager.Load<Sprite>(AssetsPath.ThemePacksAssets, PackPlusId(currentIndex), -1);
    }

    public Sprite GetWordSprite(int index) {
        return ResourcesManager.Load<Sprite>(AssetsPath.ThemePacksAssets, PackPlusId(index), -1);
    }


    /// <summary>
    /// Swaps each position with a random one anywhere in the list; Random.Range with ints excludes
    /// the upper bound.
    /// </summary>
    public void ShuffleList() {
        int i = gameParts.Count;
        for (int j = 0; j < i; j++) {
            int index = Random.Range(0, i);
            Part temp = gameParts[index];
            gameParts[index] = gameParts[j];
            gameParts[j] = temp;
        }
    }

    /// <summary>
    /// Wraps at both ends, e.g. with 5 words index 4 moves to 0, and PreviousPart moves 0 to 4.
    /// </summary>
    public virtual void NextPart() {
        currentIndex++;
        if (currentIndex >= gameParts.Count) {
            currentIndex = 0;
        }
    }

    public virtual void PreviousPart() {
        currentIndex--;
        if (currentIndex < 0) {
            currentIndex = gameParts.Count-1;
        }
    }

    public void PlayWordAudio(int languageIndex) {
        UIEventHelper.instance.PlaySound(PackPlusId(currentIndex), languageOrder[languageIndex], AssetsPath.ThemePacksAudioLoc);
    }
    public void PlayWordAudioUnique(int languageIndex) {
        UIEventHelper.instance.PlaySound(PackPlusId(currentIndex)+ ",unique(77" + languageIndex.ToString("0")+")", languageOrder[languageIndex], AssetsPath.ThemePacksAudioLoc);
    }

    /// <summary>
    /// Uses the word at wordIndex in the first language of the order, which is the learning
    /// language after Init.
    /// </summary>
    public void PlayWordAudioCurrLang(int wordIndex) {
        UIEventHelper.instance.PlaySound(PackPlusId(wordIndex), languageOrder[0], AssetsPath.ThemePacksAudioLoc);
    }
    public void PlayWordAudioUniqueCurrLang(int wordIndex) {
        UIEventHelper.instance.PlaySound(PackPlusId(wordIndex) + ",unique(77)", languageOrder[0], AssetsPath.ThemePacksAudioLoc);
    }

    /// <summary>
    /// Picks the field matching the language code at that position; any code other than pt, es, de,
    /// fr or it returns English.
    /// </summary>
    public string GetWordString(int languageIndex) {
        if(languageOrder[languageIndex] == "pt") {
            return currentPart.word.pt;
        } else if (languageOrder[languageIndex] == "es") {
            return currentPart.word.es;
        } else if (languageOrder[languageIndex] == "de") {
            return currentPart.word.de;
        } else if (languageOrder[languageIndex] == "fr") {
            return currentPart.word.fr;
        } else if (languageOrder[languageIndex] == "it") {
            return currentPart.word.it;
        }
        return currentPart.word.en;
    }
    public string GetWordString(int languageIndex, int wordIndex) {
        if (languageOrder[languageIndex] == "pt") {
            return gameParts[wordIndex].word.pt;
        } else if (languageOrder[languageIndex] == "es") {
            return gameParts[wordIndex].word.es;
        } else if (languageOrder[languageIndex] == "de") {
            return gameParts[wordIndex].word.de;
        } else if (languageOrder[languageIndex] == "fr") {
            return gameParts[wordIndex].word.fr;
        } else if (languageOrder[languageIndex] == "it") {
            return gameParts[wordIndex].word.it;
        }
        return gameParts[wordIndex].word.en;
    }

    public string GetFromDict(int languageIndex, string key) {
        return LanguageManager.GetWord(languageOrder[languageIndex], key);
    }

    /// <summary>
    /// A word entry tied to its theme pack; when built from a pack, id is taken from the word
    /// itself.
    /// </summary>
    public struct Part {
        public string id;
        public string themePack;
        public LanguageManager.Word word;

        public Part(ThemePack pack, int index) {
            themePack = pack.id;
            word = pack.words[index];
            id = word.id;
        }
        public Part(string segmentId, string themePackName, LanguageManager.Word wordContent) {
            id = segmentId;
            themePack = themePackName;
            word = wordContent;
        }

        /// <summary>
        /// One part per pack word, in the pack's order.
        /// </summary>
        public static Part[] ExtractFromThemePack(ThemePack pack) {
            Part[] parts = new Part[pack.words.Count];
            for(int i=0; i<parts.Length; i++) {
                parts[i] = new Part(pack, i);
            }
            return parts;
        }
    }
}
