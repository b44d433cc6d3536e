/*
 * Slides two RectTransforms along x by the same distance over a set time, following an animation
 * curve. Init records start and end points and places both screens. Update moves them each frame
 * and sets done, which ScreenManager polls.
 */
using UnityEngine;

public class ScreenMover : MonoBehaviour
{
    RectTransform nScr, oScr;
    Vector2 nStartPoint, nEndPoint, oStartPoint, oEndPoint;
    float time, startingTime;
    AnimationCurve curve;

    public bool done = false;

    public void Init(RectTransform newScreen, RectTransform oldScreen, int direction, float offsetWidth, float transitionTime, AnimationCurve transitionCurve)
    {
        done = false;

        nScr = newScreen;
        oScr = oldScreen;

        nEndPoint = newScreen.anchoredPosition;
        // Example with width 800 and direction 1: the new screen starts 800 left of its place and
        // the old one ends 800 right, so both move right.
        nStartPoint = nEndPoint - Vector2.right * offsetWidth * direction;
        newScreen.anchoredPosition = nStartPoint;

        oStartPoint = oldScreen.anchoredPosition;
        oEndPoint = oStartPoint + Vector2.right * offsetWidth * direction;
        oldScreen.anchoredPosition = oStartPoint;

        time = transitionTime;
        startingTime = Time.time;
        curve = transitionCurve;

        // Called once here so both screens are in place before the next frame is drawn.
        Update();
    }

    void Update()
    {
        if (done)
            return;

        if (Time.time - startingTime < time)
        {
            float val = curve.Evaluate((Time.time - startingTime) / time);
            nScr.anchoredPosition = Vector2.Lerp(nStartPoint, nEndPoint, val);
            oScr.anchoredPosition = Vector2.Lerp(oStartPoint, oEndPoint, val);
        }
        else
        {
            // The exact end points are set, so curve values below 1 at the end leave no gap.
            nScr.anchoredPosition = nEndPoint;
            oScr.anchoredPosition = oEndPoint;
            done = true;
        }
    }
}
