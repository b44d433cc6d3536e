/*
 * Builds the theme pack menu: Start creates one grid element per visible pack, collects each
 * element's pack artwork and hands that list to a final mix tile. PlayTheme turns a chosen id into
 * the game's selected packs and opens either the buy popup or the game popup.
 * AgeConfirmationCallback and PackUpdateCallback must run in that order, so that the loading
 * result appears after a randomized minimum wait.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;


public class ThemePackGrid : MonoBehaviour {

    List<ThemePack> packList;
    List<RectTransform> packRects;

    RectTransform rectTransform;


    /// <summary>
    /// Counts the balloons currently shown or animating; the grid elements and the mix tile keep it
    /// up to date.
    /// </summary>
    [HideInInspector] public int baloons;

    UnityAction <bool> updateAction;
    bool updateResult;

    float requestStartTime;


    void Start() {

        rectTransform = GetComponent<RectTransform>();
        packList = ThemePackController.instance.packList;
        packRects = new List<RectTransform>();

        GameObject gridElement = ResourcesManager.Load<GameObject>(AssetsPath.Objects, "ThemePackGridElement");

        GameObject c;
        RectTransform rc;
        for(int i = 0; i < packList.Count; i++) {

            if(packList[i].hidden) {
                continue;
            }

            c = Instantiate<GameObject>(gridElement);
            rc = c.GetComponent<RectTransform>();
            rc.SetParent(rectTransform);
            rc.localScale = Vector3.one;

            ThemePackGridElement packElement = c.GetComponent<ThemePackGridElement>();
            packElement.Init(packList[i],this);
            // Only these artwork rects are passed to the mix tile, which shakes and blends them.
            packRects.Add(packElement.packAsset);
        }

        gridElement = ResourcesManager.Load<GameObject>(AssetsPath.Objects, "ThemePackMix");
        c = Instantiate<GameObject>(gridElement);
        rc = c.GetComponent<RectTransform>();
        rc.SetParent(rectTransform);
        rc.localScale = Vector3.one;

        ThemePackMix packMix = c.GetComponent<ThemePackMix>();
        packMix.Init(packRects, this);

    }




    public void PlayTheme(string id) {
        GameSettings.selectedPacks = id;

        // "all" expands to every unlocked id and is never sent to the buy popup.
        if(id == "all") {
            GameSettings.selectedPacks = ThemePackController.instance.GetAvailablePackIDs();
        }

        if(ThemePackController.instance.GetState(id) == false && id != "all") {
            ScreenManager.instance.LoadPopup("BuyPackPopup");
        } else {
            ScreenManager.instance.ShowLoadGamePopup();
            AudioManager.ChangeBGM(1);
        }
    }

    public void AgeConfirmationCallback() {
        requestStartTime = Time.time;
        updateAction = LoadingPopup.CallLoading(
            () => {
                ScreenManager.instance.LoadPopup("BuyPackPopup");
            },
            () => {
                ScreenManager.instance.LoadPopup("ConnectionErrorPopup");
            }
        );
    }

    public void PackUpdateCallback(bool result) {
        updateResult = result;
        // Waits so the result appears a random 0.9–1.3 s after the request. With the request at
        // t=10, the answer at 10.4 and a roll of 1.1, the delay is 0.7; a late answer shows at
        // once.
        Invoke("DelayedInvoke", Mathf.Max(0,Random.Range(0.9f, 1.3f) - (Time.time - requestStartTime)));
    }

    void DelayedInvoke() {
        // Needs updateAction from AgeConfirmationCallback, and clears it after one use.
        updateAction(updateResult);
        updateAction = null;
    }

}
