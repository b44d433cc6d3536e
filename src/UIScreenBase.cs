/*
 * Base for screens and popups: Awake caches the ScreenManager and the RectTransform and enables
 * input, and ExecuteBack raises onBack, which subclasses may gate.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIScreenBase : UIEventHelper
{
    #region Initializers

    protected ScreenManager screenManager;
    public UnityEvent onLoaded;
    public UnityEvent onBack;

    protected override void Awake()
    {
        base.Awake();
        screenManager = ScreenManager.instance;
        rectTransform = GetComponent<RectTransform>();
        allowInput = true;
    }

    #endregion

    #region Public methods

    public virtual void ExecuteBack()
    {
        onBack.Invoke();
    }

    #endregion

    #region Accessors

    public RectTransform rectTransform { get; protected set; }

    /// <summary>
    /// Virtual so that subclasses can add conditions to the getter, as UIScreen does for open
    /// popups.
    /// </summary>
    public virtual bool allowInput
    {
        get;
        protected set;
    }

    #endregion
}
