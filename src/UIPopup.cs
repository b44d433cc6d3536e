/*
 * Animates popups in and out over a shared dimmer and keeps ScreenManager's popup list and count
 * matched to the popups that exist. Awake inserts the popup at the front of screenManager.popups,
 * so popups[0] is the newest, and then starts BeginInit. End starts BeginDestroy, and OnDestroy
 * removes any entry still left in the list.
 */
using UnityEngine;

public class UIPopup : UIScreenBase
{
    #region Variables

    protected float animationDurationEnd = 0.5f;
    protected float animationDurationBegin = 0.2f;
    /// <summary>
    /// The curve goes from 1 at time 0 to 0 at time 1. Opening evaluates it backwards so the scale
    /// grows from 0 to 1, and closing evaluates it forwards so the scale shrinks.
    /// </summary>
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0, 1, 0, 1), new Keyframe(1, 0, 0, 0));

    #endregion

    #region Instance methods

    public void Back()
    {
        ExecuteBack();
    }

    bool finishedInit = false;
    /// <summary>
    /// Ignored until the opening animation has finished, and while any popup is closing.
    /// </summary>
    public override void ExecuteBack()
    {
        if (finishedInit)
            if (inUse == null)
                base.ExecuteBack();
    }

    public void End()
    {
        StartCoroutine(BeginDestroy());
    }

    #endregion

    #region Initializers

    protected override void Awake()
    {
        base.Awake();
        // A popup created while the ScreenManager is transitioning, or when there is no
        // ScreenManager, destroys itself without registering.
        if (screenManager != null)
        {
            if (!screenManager.transitioning)
            {
                screenManager.popups.Insert(0, this);
                screenManager.popupsCount++;
                Init();
            }
            else
                Destroy(gameObject);
        }
        else
            Destroy(gameObject);
    }

    /// <summary>
    /// Removes the entry for popups that BeginDestroy's multi-popup branch did not remove,
    /// including the last open popup, which BeginDestroy leaves in the list.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (screenManager != null)
            if (screenManager.popups != null)
                if (screenManager.popups.Contains(this))
                {
                    screenManager.popups.Remove(this);
                    screenManager.popupsCount--;
                }
    }

    #endregion

    #region Modifiers

    protected void SetFocus()
    {
        screenManager.dimmer.rectTransform.SetAsLastSibling();
        rectTransform.SetAsLastSibling();
    }

    protected virtual void Init()
    {
        StartCoroutine(BeginInit());
    }

    // Allows child classes to change the dimmer transition.
    protected virtual void BeginDim()
    {
        screenManager.dimmer.Dim(animationDurationBegin);
    }

    // Allows child classes to change the dimmer transition.
    protected virtual void EndDim()
    {
        screenManager.dimmer.Undim(animationDurationEnd);
    }

    // Allows child classes to change the dimmer transition and Z-Axis order.
    protected virtual void BringDimmerToFront()
    {
        screenManager.dimmer.rectTransform.SetAsFirstSibling();
    }

    #endregion

    #region Coroutines

    System.Collections.IEnumerator BeginInit()
    {
        BeginDim();
        SetFocus();

        // After dimming, the popup waits 0.4 s before it scales up over animationDurationBegin.
        yield return new WaitForSeconds(0.4f);
        float startingTime = Time.time;
        while (Time.time - startingTime < animationDurationBegin)
        {
            float progress = animationCurve.Evaluate(1 - (Time.time - startingTime) / animationDurationBegin);
            rectTransform.localScale = new Vector3(progress, progress, 1);
            yield return new WaitForEndOfFrame();
        }
        rectTransform.localScale = Vector3.one;
        SetFocus();
        onLoaded.Invoke();
        finishedInit = true;
    }

    /// <summary>
    /// Static, so only one popup runs its closing animation at a time; the others check each frame
    /// until it is cleared.
    /// </summary>
    static object inUse = null;
    System.Collections.IEnumerator BeginDestroy()
    {
        do
            yield return new WaitForEndOfFrame();
        while (inUse != null);
        inUse = this;
        // Only the last open popup undims the screen. While others remain open the dimmer stays,
        // and focus moves to popups[0], the next newest.
        if (screenManager.popupsCount == 1)
            EndDim();
        float startingTime = Time.time;
        while (Time.time - startingTime < animationDurationEnd)
        {
            float progress = animationCurve.Evaluate((Time.time - startingTime) / animationDurationEnd);
            rectTransform.localScale = new Vector3(progress, progress, 1);
            yield return new WaitForEndOfFrame();
        }
        if (screenManager.popupsCount > 1)
        {
            screenManager.popups.Remove(this);
            screenManager.popupsCount--;
            screenManager.popups[0].SetFocus();
        }
        else
            BringDimmerToFront();
        inUse = null;
        Destroy(gameObject);
    }

    #endregion
}
