/*
 * Drives one memory card: after a start delay it flies from the spawn point to its grid slot,
 * flips about the Y axis in one direction only, and reports to GameMemory through the shared
 * firstTurned and secondTurned slots. Set must run after the board has placed the card, since it
 * takes the current position as the target. A matched card shrinks away, and a deactivated card
 * flies back and destroys itself. A static reference count per sprite unloads a sprite when the
 * last card using it is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MemoryGamePart : MonoBehaviour {

    Sprite sprite;
    GameMemory game;
    public Image partImage;
    public Image frontImage;
    public Image backImage;
    public GameObject frontGO;
    public GameObject backGO;
    public RectTransform rotationAnchor;
    private RectTransform rectTransform;
    private RectTransform spawnPoint;
    public AnimationCurve animationCurve = new AnimationCurve();
    public AnimationCurve rotationCurve = new AnimationCurve();
    public AnimationCurve scaleCurve = new AnimationCurve();
    private float animationSpeed = 2f;
    public float angularVelocity = 270f;
    public float scaleVelocity = 2f;
    private float scaleMult = 0.15f;
    public float delay = 0.5f;

    public int part = -1;
    private float scaleProgression = 1;
    private float initProgression;

    public bool entering;
    public bool showing;
    public bool turning;
    public bool scaling;
    float timeSkip;
    Vector2 targetPosition;
    /// <summary>
    /// Counts live cards per sprite across all cards, so a pair sharing one sprite unloads it only
    /// once both cards are gone.
    /// </summary>
    private static Dictionary<Sprite, int> usedSprites = new Dictionary<Sprite, int>();

    public bool canTurn {
        get {
            // A card can turn while it is face down and while a pair slot is still free.
            return !showing && (game.firstTurned == null || game.secondTurned == null);
        }
    }

    void Awake() {
        rectTransform = GetComponent<RectTransform>();
    }

    public void Set(GameMemory gameMemory, int partIndex, RectTransform spawnPointObj, Sprite front, Sprite back, float myTimeSkip, float animSpeed) {
        game = gameMemory;
        part = partIndex;
        spawnPoint = spawnPointObj;
        frontImage.sprite = front;
        backImage.sprite = back;
        timeSkip = myTimeSkip;
        animationSpeed = animSpeed;
        sprite = GameSettings.instance.GetWordSprite(part);
        if (sprite != null) {
            partImage.sprite = sprite;
            if (!usedSprites.ContainsKey(sprite)) {
                usedSprites.Add(sprite, 1);
            } else {
                usedSprites[sprite]++;
            }
        }else {
            Debug.LogWarning("Missing part: "+GameSettings.instance.PackPlusId(part));
        }
        entering = false;
        // The slot position set by the board becomes the target, and the card jumps to the spawn
        // point to fly in.
        targetPosition = rectTransform.anchoredPosition;
        rectTransform.anchoredPosition = spawnPoint.anchoredPosition;
        frontGO.SetActive(false);
        // The front is tinted with the sprite's hue turned halfway round, at saturation 0.3 and
        // full brightness; a missing sprite gives magenta.
        HSBColor color = HSBColor.FromColor(GetPredominantColor(sprite));
        color.h += 0.5f;
        color.h = color.h % 1F;
        color.s = 0.3f;
        color.b = 1f;
        frontImage.color = color.ToColor();
    }

    void OnDestroy() {
        if (sprite != null) {
            if (usedSprites.ContainsKey(sprite)) {
                if (usedSprites[sprite] > 1) {
                    usedSprites[sprite]--;
                } else {
                    usedSprites.Remove(sprite);
                    ResourcesManager.Unload(sprite);
                }
            }
        }
    }

    Color GetPredominantColor(Sprite spr) {
        if(spr == null) {
            return Color.magenta;
        }
        Color newColor = Color.black;
        // Samples every 32nd pixel of the sprite's area and sums only those with alpha above 0.8
        // that are not near white.
        Color[] colors = spr.texture.GetPixels((int)spr.rect.x, (int)spr.rect.y, (int)spr.rect.width, (int)spr.rect.height);
        for (int i = 0; i < colors.Length; i+=32) {
            Color c = colors[i];
            if(c.a > 0.8f) {
                if (c.r + c.g + c.b < 2.95f) {
                    newColor += colors[i];
                }
            }
        }
        newColor = Color.Lerp(newColor, newColor, 0.5f);
        return newColor;
    }

    public void Activate() {
        entering = true;
        Hide();
    }

    public void Deactivate() {
        entering = false;
        Hide();
        CancelInvoke("OnEndTurnDelay");
    }

    public void Show() {
        if (!showing) {
            showing = true;
            turning = true;
        }
    }

    public void Hide() {
        if (showing) {
            showing = false;
            turning = true;
        }
    }

    public void Turn() {
        // Ignored mid-flip or when both slots are taken; otherwise the card fills the first free
        // slot.
        if(!turning && canTurn) {
            showing = !showing;
            turning = true;
            if (game.firstTurned == null) {
                game.firstTurned = this;
            } else if(game.secondTurned == null) {
                game.secondTurned = this;
            }
        }
    }

    void OnEndTurn() {
        // Runs after every flip but acts only once a card is face up; a flip that hides the card
        // ends with showing false.
        if(showing) {
            if (game.secondTurned == this) {
                // Cards match when they show the same word index; a mismatch hides both after 0.5
                // s, while a match starts both shrinking and clears the slots at once.
                if(game.firstTurned.part != part) {
                    Invoke("OnEndTurnDelay", 0.5f);
                    game.PlayWordAudioCurrLang(part);
                } else {
                    scaling = true;
                    scaleProgression = 1;
                    game.firstTurned.scaling = true;
                    game.firstTurned.scaleProgression = 1;
                    game.CardMatch();
                    game.firstTurned = null;
                    game.secondTurned = null;
                }
            } else {
                game.PlayWordAudioCurrLang(part);
            }
        }
    }

    void OnEndTurnDelay() {
        game.firstTurned.Hide();
        Hide();
        game.firstTurned = null;
        game.secondTurned = null;
    }

    void Update() {
        // Movement and flipping wait until delay has run out; the match shrink below runs
        // regardless.
        if(delay <= 0) {
            if(!scaling) {
                if (entering) {
                    if (initProgression < 1) {
                        initProgression += Time.deltaTime * animationSpeed;
                        initProgression = Mathf.Clamp01(initProgression);
                        // timeSkip shifts the curve input forward, so this card's motion runs
                        // ahead of cards with a smaller skip.
                        rectTransform.anchoredPosition = Vector2.Lerp(spawnPoint.anchoredPosition, targetPosition, animationCurve.Evaluate(Mathf.Clamp01(initProgression + timeSkip)));
                    }
                } else {
                    if (initProgression > 0) {
                        initProgression -= Time.deltaTime * animationSpeed;
                        initProgression = Mathf.Clamp01(initProgression);
                        rectTransform.anchoredPosition = Vector2.Lerp(spawnPoint.anchoredPosition, targetPosition, animationCurve.Evaluate(Mathf.Clamp01(initProgression + timeSkip)));
                    } else if (part != -1) {
                        Destroy(gameObject);
                    }
                }
                if (turning) {
                    float newY = rotationAnchor.localEulerAngles.y;
                    newY %= 360;
                    // Showing turns from 0 to 180; hiding keeps turning the same way from 180 to
                    // 360, which is then stored as 0.
                    if (showing) {
                        if (newY < 180) {
                            // The curve scales angular speed by progress through the current half
                            // turn.
                            newY += Time.deltaTime * angularVelocity * rotationCurve.Evaluate((newY % 180) / 180F);
                            if (newY >= 180) {
                                newY = 180;
                                turning = false;
                                OnEndTurn();
                            }
                        }
                    } else {
                        if (newY > 0) {
                            newY += Time.deltaTime * angularVelocity * rotationCurve.Evaluate((newY % 180) / 180F);
                            if (newY >= 360) {
                                newY = 0;
                                turning = false;
                                OnEndTurn();
                            }
                        }
                    }
                    if (rotationAnchor.localEulerAngles.y != newY) {
                        rotationAnchor.localEulerAngles = Vector3.up*newY;
                    }
                    // The card swells mid-flip: at 0 or 180 degrees the scale is 1, at 45 it is
                    // 1.1125, and from 60 to 120 it stays at the 1.15 peak.
                    float scale = (newY % 180) / 180F;
                    scale = Mathf.Abs(2 * scale - 1);
                    scale = Mathf.Clamp01((1 - scale) * 1.5f);
                    scale = scale *scaleMult + 1;
                    if (rotationAnchor.localScale.y != scale) {
                        rotationAnchor.localScale = Vector3.one * scale;
                    }
                    // The front shows from 90 to 270 degrees and the back outside that range; both
                    // are on at exactly 90 or 270.
                    bool target = newY >= 90 && newY <= 270;
                    if (frontGO.activeSelf != target) {
                        frontGO.SetActive(target);
                    }
                    target = newY <= 90 || newY >= 270;
                    if (backGO.activeSelf != target) {
                        backGO.SetActive(target);
                    }
                }
            }
        } else {
            delay -= Time.deltaTime;
        }
        // The match shrink follows scaleCurve as progression falls from 1 to 0, taking 0.5 s at
        // scaleVelocity 2.
        if (scaling && scaleProgression > 0) {
            scaleProgression -= Time.deltaTime * scaleVelocity;
            scaleProgression = Mathf.Clamp01(scaleProgression);
            float scale = scaleCurve.Evaluate(scaleProgression);
            if (scale != rectTransform.localScale.y) {
                rectTransform.localScale = Vector3.one * scale;
            }
        }
        if (Debug.isDebugBuild) {
            // In debug builds the Y key flips the card instantly, without touching showing or the
            // game's slots.
            if (Input.GetKeyDown(KeyCode.Y)) {
                rotationAnchor.localEulerAngles += Vector3.up * 180;
                frontGO.SetActive(!frontGO.activeSelf);
                backGO.SetActive(!backGO.activeSelf);
            }
        }
    }

    public void PlaySound() {
        GameSettings.instance.PlayWordAudioUniqueCurrLang(part);
    }
}
