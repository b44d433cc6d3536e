/*
 * Displays one theme pack tile. Init names it in the current language, loads its locked and
 * unlocked sprites, and switches between them whenever the controller's purchaseCallback fires.
 * Tapping it plays a sound and asks the grid to play the pack. A balloon above the tile grows and
 * shrinks along baloonAnim, shows itself after a short random wait, counts in the grid's baloons
 * while shown or animating, and bobs with a noise-driven wind offset. A RectTransformShake stores
 * itself in shake, which keeps the balloon from showing until the shake is removed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class ThemePackGridElement : MonoBehaviour {






    DynamicUI dynamicUI;
    ThemePackGrid grid;

    public GameObject lockedVersion;
    public GameObject unlockedVersion;

    public RectTransform baloonAnchor;


    public Image lockedImage;
    public Image unlockedImage;

    public Text packName;

    public RectTransform packAsset;





    string id = string.Empty;


    /// <summary>
    /// Seconds until a timed balloon hides; a negative value means no timer is running.
    /// </summary>
    float baloonCooldown = -1;

    public float baloonAnimSpeed = 1;

    public AnimationCurve baloonAnim = new AnimationCurve();

    /// <summary>
    /// Seconds the balloon stays hidden before it shows for good. ThemePackMix sets this to
    /// float.MaxValue to stop that.
    /// </summary>
    [HideInInspector]public float baloonRandomCooldown;

    Vector2 baloonAnchStartPos = Vector2.zero;
    /// <summary>
    /// 0 means fully hidden and 1 fully shown; the value moves toward baloonStatetarget.
    /// </summary>
    float baloonState;
    float baloonStatetarget;
    /// <summary>
    /// True while this balloon is counted in grid.baloons, so the count changes only once in each
    /// direction.
    /// </summary>
    bool baloonRegister;


    public RectTransformShake shake;


    void Awake() {
        dynamicUI = GetComponent<DynamicUI>();
    }

    public void Init(ThemePack pack,ThemePackGrid gridRef) {

        id = pack.id;
        grid = gridRef;

        // Requires Awake to have found a DynamicUI.
        dynamicUI.onExecute.AddListener(OnExecute);

        ReloadSprites();

        // Language codes not listed here fall back to the English name.
        if(ResourcesManager.currentLanguageCode == "pt") {
            packName.text = pack.pt;
        } else if(ResourcesManager.currentLanguageCode == "es") {
            packName.text = pack.es;
        } else if(ResourcesManager.currentLanguageCode == "de") {
            packName.text = pack.de;
        } else if(ResourcesManager.currentLanguageCode == "fr") {
            packName.text = pack.fr;
        } else if(ResourcesManager.currentLanguageCode == "it") {
            packName.text = pack.it;
        } else {
            packName.text = pack.en;
        }


        baloonAnchor.localScale = Vector3.zero;
        // The first automatic show comes about 0.5–0.7 s after Init.
        baloonRandomCooldown = 0.5f + (Random.value * 0.2f);
        baloonAnchStartPos = baloonAnchor.anchoredPosition;


        UpdateState();
        // Re-checks the lock whenever any purchase result is reported.
        ThemePackController.instance.purchaseCallback.AddListener(UpdateState);
    }


    public void ReloadSprites() {

        // Sprite names are the pack id with "_unlocked" or "_locked" appended.
        unlockedImage.sprite = ResourcesManager.Load<Sprite>(AssetsPath.ThemePacksAssets, id + "_unlocked");
        lockedImage.sprite = ResourcesManager.Load<Sprite>(AssetsPath.ThemePacksAssets, id + "_locked");
    }




    public void UpdateState() {
        ReloadSprites();

        if(ThemePackController.instance.GetState(id) == true) {
            ChangeToUnlocked();
        } else {
            ChangeToLocked();
        }
    }



    public void ChangeToUnlocked() {
        lockedVersion.SetActive(false);
        unlockedVersion.SetActive(true);
    }

    public void ChangeToLocked() {
        lockedVersion.SetActive(true);
        unlockedVersion.SetActive(false);
    }



    public void OnExecute() {

        UIEventHelper.instance.PlaySoundPackLocalized(id + ",unique(59)");
        grid.PlayTheme(id);
    }

    public void ToggleBaloon(bool state) {
        baloonStatetarget = state ? 1 : 0;
        baloonCooldown = -1;
        // Only a balloon that will move is counted, since Update uncounts it once it is hidden.
        if(!baloonRegister && baloonStatetarget != baloonState) {
            baloonRegister = true;
            grid.baloons++;
        }
    }

    public void ShowBaloonForever() {
        // With float.MaxValue, the countdown in Update never reaches zero in practice.
        ShowBaloon(float.MaxValue);
    }

    public void ShowBaloon(float time) {
        ToggleBaloon(true);
        baloonCooldown = time;
    }

    public void HideBaloon() {
        ToggleBaloon(false);
    }


    void Update() {

        if(baloonCooldown >= 0) {
            baloonCooldown -= Time.deltaTime;

            if(baloonCooldown <= 0) {
                ToggleBaloon(false);
            }
        }

        if(baloonStatetarget != baloonState) {
            // The sign term is +1 when showing and −1 when hiding. At baloonAnimSpeed 1, a full
            // change takes one second.
            baloonState += Time.deltaTime * baloonAnimSpeed * ((baloonStatetarget * 2) - 1);
            baloonState = Mathf.Clamp01(baloonState);

            float scale = baloonAnim.Evaluate(baloonState);
            if(scale != baloonAnchor.localScale.y) {
                baloonAnchor.localScale = Vector3.one * scale;
            }

            if(baloonState == 0 && baloonRegister) {
                baloonRegister = false;
                grid.baloons--;
            }
        }


        // Unity treats a destroyed shake as null, so the automatic show resumes once the shake
        // component is removed. The Max below holds the timer at exactly 0 so this equality check
        // can fire.
        if(baloonState == 0 && shake == null) {
            if(baloonRandomCooldown == 0) {
                ShowBaloonForever();
            }

            baloonRandomCooldown = Mathf.Max(0,baloonRandomCooldown - Time.deltaTime);
        }




        // Samples the wind at a point taken from the balloon's world position, so neighbouring
        // balloons move differently. The 0–1 result lifts the balloon by up to 45 units.
        Vector2 offsetPos = new Vector2(0,CalcWind((baloonAnchor.position.x * 0.8f + (baloonAnchor.position.y * 0.4f)) / 600.0f)) * 45;
        baloonAnchor.anchoredPosition = baloonAnchStartPos + offsetPos;

    }



    float CalcWind(float pos) {
        float threshold = 0.6f;
        float d = Mathf.PerlinNoise(Time.time * 2, pos);

        // Noise below 0.6 gives 0, and noise above it is rescaled to 0–1 and squared. Example:
        // noise 0.8 → 0.2 × 2.5 = 0.5 → 0.25, an 11.25-unit lift.
        d = Mathf.Clamp01(d - threshold) * (1 / (1 - threshold));
        d = Mathf.Pow(d, 2);
        return d;
    }


}
