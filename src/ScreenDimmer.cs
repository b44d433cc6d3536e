/*
 * Fades a full-screen overlay in two stages. Dim and Undim record a start value, a target and a
 * duration, and Update eases current toward the target. ApplyDim turns the amount into alpha for
 * firstSet and then secondSet, and turns each image off at zero alpha. Once the first set is fully
 * opaque, it also hides ScreenManager's current screen behind it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenDimmer : MonoBehaviour
{
    float initial, current, target;
    float startingTime;

    /// <summary>
    /// This is the point in the 0–1 dim amount where the first set reaches full alpha and the
    /// second set starts fading in. The range keeps both divisions in ApplyDim away from zero.
    /// </summary>
    [Range(0.0001f, 0.9999f)]
    public float splitSetTime = 0.5f;

    public Image[] firstSet = new Image[1], secondSet = new Image[1];
    public RectTransform[] toRotate = new RectTransform[1];

    private float duration = 1;

    public RectTransform rectTransform { get; private set; }
    public GameObject childGameObject { get; private set; }
    /// <summary>
    /// Reports the requested direction, not the progress, so it is true from the moment Dim is
    /// called.
    /// </summary>
    public bool dim { get { return target > 0; } }

	void Awake ()
	{
        rectTransform = GetComponent<RectTransform>();
        childGameObject = rectTransform.GetChild(0).gameObject;

        // Starts fully clear, with every image in both sets turned off.
        Undim(0);
	}

    void Update()
    {
        // When duration is zero, Dim and Undim apply the target themselves, so this also avoids a
        // division by zero.
        if(target != current && duration > 0)
            ApplyDim(Mathf.Lerp(initial, target, Mathf.Clamp01((Time.time - startingTime) / duration)));
    }

    void ApplyDim(float amount)
    {
        Color col;
        //Visibility value for main set of objects
        float v1 = Mathf.Clamp(amount / splitSetTime, 0, 1);
        //Visibility value for secondary set of objects
        float v2 = Mathf.Clamp((amount - splitSetTime) / (1 - splitSetTime), 0, 1);

        //Changing color of first set of objects
        for (int i = 0; i < firstSet.Length; i++)
        {
            col = firstSet[i].color;
            col.a = v1;
            // A hidden image keeps its old alpha, and the new alpha is written when it is shown
            // again.
            if (v1 == 0)
            {
                if (firstSet[i].gameObject.activeSelf)
                    firstSet[i].gameObject.SetActive(false);
            }
            else
            {
                if (!firstSet[i].gameObject.activeSelf)
                    firstSet[i].gameObject.SetActive(true);
                firstSet[i].color = col;
            }
        }
       
        //Changing color of second set of objects
        for (int i = 0; i < secondSet.Length; i++)
        {
            col = secondSet[i].color;
            col.a = v2;
            if (v2 == 0)
            {
                if (secondSet[i].gameObject.activeSelf)
                    secondSet[i].gameObject.SetActive(false);
            }
            else
            {
                if (!secondSet[i].gameObject.activeSelf)
                    secondSet[i].gameObject.SetActive(true);
                secondSet[i].color = col;
            }
        }

        if(ScreenManager.instance != null && ScreenManager.instance.currentScreen != null)
        {
            GameObject scr = ScreenManager.instance.currentScreen.gameObject;
            // The screen beneath is hidden only while the first set fully covers it.
            if (v1 >= 1)
            {
                if (scr.activeSelf)
                    scr.SetActive(false);
            }
            else
            {
                if (!scr.activeSelf)
                    scr.SetActive(true);
            }
        }

        current = amount;
    }

    public void Dim(float time)
    {
        initial = current;
        target = 1;
        // Dimming takes three times the given time, while Undim uses it as given.
        duration = time * 3;
        startingTime = Time.time;
        // A new random angle is chosen only when dimming starts from fully clear.
        if (current != target && current == 0)
        {
            //Randomize rotation of image
            Vector3 rot = Vector3.forward * Random.value * 360;
            for (int i = 0; i < toRotate.Length; i++)
            {
                toRotate[i].localEulerAngles = rot;
            }

        }
        if (duration == 0)
            ApplyDim(target);
    }

    public void Undim(float time)
    {
        initial = current;
        target = 0;
        duration = time;
        startingTime = Time.time;
        if (duration == 0)
            ApplyDim(target);
    }
}
