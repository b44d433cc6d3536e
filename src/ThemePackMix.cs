/*
 * Runs the mix-all-packs tile. Pressing it attaches a RectTransformShake to every pack artwork,
 * and releasing removes them. Executing it moves each artwork into a randomly ordered blender
 * spot, and Update shrinks them toward the spot centres along blendAnim, wobbling the blender near
 * the end. Meanwhile every balloon is held hidden, the game starts with "all", and
 * LoadGamePopup.pauseIfExists holds this object until NextScene clears it. The balloon logic
 * mirrors ThemePackGridElement.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;


public class ThemePackMix : MonoBehaviour {





    DynamicUI dynamicUI;
    ThemePackGrid grid;
    List<RectTransform> packs;

    /// <summary>
    /// Start positions recorded in OnExecute, in the same order as packs; Update reads them by the
    /// same index.
    /// </summary>
    List<Vector2> packsStartPos = new List<Vector2>();

    List<RectTransformShake> packsShake = new List<RectTransformShake>();

    

    /// <summary>
    /// Blend progress from 0 to 1; it advances only after OnExecute sets blend.
    /// </summary>
    float blendProgress;




    public RectTransform blender;
    public float blendSpeed = 1;
    public float blendFinalDelay = 0.5f;
    public AnimationCurve blendAnim = new AnimationCurve();

    public RectTransform[] blenderSpots;

    public float shakeIntensity = 1;
    public float shakeRadius = 20;

    void Awake() {
        dynamicUI = GetComponent<DynamicUI>();
    }

    public void Init(List<RectTransform> packsRects,ThemePackGrid gridRef) {
        grid = gridRef;

        dynamicUI.onExecute.AddListener(OnExecute);
        dynamicUI.onPointerDown.AddListener(onPress);
        dynamicUI.onPointerUp.AddListener(onRelease);

        packs = packsRects;

        // packName, baloonAnchor and the balloon fields are declared in the BALOON region below.
        packName.text = LanguageManager.GetWord("themepackmix");

        baloonAnchor.localScale = Vector3.zero;
        baloonRandomCooldown = 0.5f + (Random.value * 0.2f);
        baloonAnchStartPos = baloonAnchor.anchoredPosition;
        // The wobble at the end of the blend is added to this base rotation.
        originalRotation = blender.localRotation;
    }


    /// <summary>
    /// True between press and release. It keeps the automatic balloon hidden and tells OnExecute to
    /// end the shake.
    /// </summary>
    bool shake;

    public void onPress() {

        shake = true;


        HideBaloon();

        for(int i = 0; i < packs.Count; i++) {
            if(packs[i] != null) {
                // Each shake also hides its pack's grid-element balloon and holds it hidden while
                // the shake exists.
                packsShake.Add(RectTransformShake.Create(packs[i], shakeIntensity, shakeRadius));
            }
        }

    }

    public void onRelease() {

        shake = false;

        for(int i = 0; i < packsShake.Count; i++) {
            if(packsShake[i] != null) {
                // Destroying the component makes each element's shake field compare equal to null,
                // which lets its balloon show again.
                Destroy(packsShake[i]);
            }
        }
        packsShake.Clear();
    }





    #region CLOSE/OPEN



    public void OnExecute() {

        blend = true;

        // The shakes are removed first so they stop moving the artwork that the blend now
        // animates.
        if(shake) {
            onRelease();
        }



        // Reorders the spots at random so packs land in different spots on each run.
        for(int i = 0; i < blenderSpots.Length; i++) {
            RectTransform r = blenderSpots[i];
            int id = Random.Range(0, blenderSpots.Length);
            blenderSpots[i] = blenderSpots[id];
            blenderSpots[id] = r;
        }

        for(int i = 0; i < packs.Count; i++) {

            packs[i].gameObject.SetActive(packs[i].gameObject.activeInHierarchy);

            // Packs wrap around the spots: 5 packs and 3 spots go to spots 0, 1, 2, 0, 1.
            // blenderSpots must not be empty.
            int index = i % blenderSpots.Length;
            packs[i].SetParent(blenderSpots[index]);
            // Recorded after reparenting, so the position is in the spot's space and Update moves
            // it toward the spot's anchor at zero.
            packsStartPos.Add(packs[i].anchoredPosition);
        }

        ThemePackGridElement [] g = FindObjectsOfType<ThemePackGridElement>();
        for(int i = 0; i < g.Length; i++) {
            // float.MaxValue keeps each tile's balloon from coming back during the blend.
            g[i].baloonRandomCooldown = float.MaxValue;
            g[i].HideBaloon();
        }



        baloonRandomCooldown = float.MaxValue;
        HideBaloon();



        LoadGamePopup.pauseIfExists = gameObject;
        grid.PlayTheme("all");




        // NextScene runs once the blend and blendFinalDelay have passed: at blendSpeed 1 and delay
        // 0.5, after 1.5 s.
        Invoke("NextScene", 1.0f / blendSpeed + blendFinalDelay);
        Invoke("PlayShakeSound", 0.22f);
    }




    public void PlayShakeSound() {
        AudioManager.NewSound("fx_shake", AssetsPath.Audio, true);
    }

    public void NextScene() {
        LoadGamePopup.pauseIfExists = null;
    }
    #endregion




    #region BALOON

    float baloonCooldown = -1;

    public float baloonAnimSpeed = 1;

    public AnimationCurve baloonAnim = new AnimationCurve();

    float baloonRandomCooldown;

    public RectTransform baloonAnchor;

    public Text packName;


    Vector2 baloonAnchStartPos = Vector2.zero;
    float baloonState;
    float baloonStatetarget;
    bool baloonRegister;

    bool blend;

    #endregion


    #region FUNCTIONAL


    Quaternion originalRotation;


    #endregion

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


        if(blend) {
            // Reaches 1 after 1/blendSpeed seconds.
            blendProgress = Mathf.Clamp01(blendProgress + (Time.deltaTime * blendSpeed));

            if(blendProgress >= 0.9f) {
                Vector3 angle = originalRotation.eulerAngles;

                // Triangle wave: the fraction of Time.time × 10 is scaled to 0–4, folded into
                // −1..1 and multiplied by 10. This gives a ±10° swing ten times a second; fraction
                // 0 gives +10° and 0.5 gives −10°.
                float d = Time.time * 10 % 1;
                d *= 4;
                d = (Mathf.Abs(d - 2) - 1) * 10;
                angle.z += d;

                blender.localEulerAngles = angle;
            }

            for(int i = 0; i < packs.Count; i++) {

                RectTransform rt = packs[i];
                // Both take the same curve value, so at a curve value of 1 each artwork sits at
                // its spot's anchor at 0.17 scale.
                Vector2 pos = Vector2.Lerp(packsStartPos[i], Vector2.zero, blendAnim.Evaluate(blendProgress));
                Vector3 scale = Vector3.Lerp(Vector3.one, Vector3.one * 0.17f, blendAnim.Evaluate(blendProgress));

                if(rt.anchoredPosition != pos) {
                    rt.anchoredPosition = pos;
                }

                if(rt.localScale != scale) {
                    rt.localScale = scale;
                }
            }
        }


        if(baloonCooldown >= 0) {
            baloonCooldown -= Time.deltaTime;

            if(baloonCooldown <= 0) {
                ToggleBaloon(false);
            }
        }

        if(baloonStatetarget != baloonState) {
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


        // Here the press flag, not a shake component, keeps the automatic show from firing.
        if(baloonState == 0 && !shake) {
            if(baloonRandomCooldown == 0) {
                ShowBaloonForever();
            }

            baloonRandomCooldown = Mathf.Max(0,baloonRandomCooldown - Time.deltaTime);
        }




        // Applies the same wind offset as the grid elements.
        Vector2 offsetPos = new Vector2(0,CalcWind((baloonAnchor.position.x * 0.8f + (baloonAnchor.position.y * 0.4f)) / 600.0f)) * 45;
        baloonAnchor.anchoredPosition = baloonAnchStartPos + offsetPos;

    }



    float CalcWind(float pos) {
        float threshold = 0.6f;
        float d = Mathf.PerlinNoise(Time.time * 2, pos);

        d = Mathf.Clamp01(d - threshold) * (1 / (1 - threshold));
        d = Mathf.Pow(d, 2);
        return d;
    }

}
