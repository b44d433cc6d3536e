/*
 * Restyles a set of Images for ScreenManager.instance.selectedGameMode when the object wakes;
 * nothing happens if there is no ScreenManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetImageTheme : MonoBehaviour
{
    public Image[] images = new Image[0];
    public bool replaceColor;
    public Color theme1Color = Color.white, theme2Color = Color.white, theme3Color = Color.white;
    public bool replaceSprite;
    public Sprite theme1Sprite, theme2Sprite, theme3Sprite;
    public bool setNativeSize;

    #region Initializers

    void Awake()
    {
        if (ScreenManager.instance != null)
            SetTheme(ScreenManager.instance.selectedGameMode);
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Modes 1 to 3 pick the matching colour or sprite. Any other mode, such as 0, keeps what each
    /// Image already has, and null entries in images are skipped.
    /// </summary>
    void SetTheme(int mode)
    {
        for (int i = 0; i < images.Length; ++i)
            if (images[i] != null)
            {
                if (replaceColor)
                {
                    Color finalColor = images[i].color;
                    // Only RGB is replaced and the Image's own alpha is kept, so a
                    // half-transparent image stays half-transparent.
                    if (mode == 1)
                        finalColor = new Color(theme1Color.r, theme1Color.g, theme1Color.b, finalColor.a);
                    else if (mode == 2)
                        finalColor = new Color(theme2Color.r, theme2Color.g, theme2Color.b, finalColor.a);
                    else if (mode == 3)
                        finalColor = new Color(theme3Color.r, theme3Color.g, theme3Color.b, finalColor.a);
                    if (images[i].color != finalColor)
                        images[i].color = finalColor;
                }
                // A null theme sprite is assigned as it is and clears the Image's sprite.
                if (replaceSprite)
                {
                    Sprite targetSprite = images[i].sprite;
                    if (mode == 1)
                        targetSprite = theme1Sprite;
                    else if (mode == 2)
                        targetSprite = theme2Sprite;
                    else if (mode == 3)
                        targetSprite = theme3Sprite;
                    if (images[i].sprite != targetSprite)
                        images[i].sprite = targetSprite;
                }
                if (setNativeSize) // Only done once, on Awake
                    images[i].SetNativeSize();
            }
    }

    #endregion
}
