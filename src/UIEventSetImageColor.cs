/*
 * Colours the sibling Image from colorList on Awake, using a random entry when random is set and
 * the first entry otherwise; SetColor does nothing when there is no Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEventSetImageColor : MonoBehaviour
{
    Image image;
    public bool random;
    public Color[] colorList = new Color[1];

    #region Initializers

    void Awake()
    {
        image = GetComponent<Image>();
        if (random)
            SetColor(Random.Range(0, colorList.Length));
        else
            SetColor(0);
    }

    #endregion

    #region Public methods

    public void SetColor(int index)
    {
        if (image != null)
            image.color = colorList[index];
    }

    #endregion
}
