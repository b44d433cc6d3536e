/*
 * Runs a UnityEvent once after a delay and then destroys its own GameObject; Create builds one in
 * code and registers a listener on it.
 */
using UnityEngine;
using UnityEngine.Events;

public class TimedEvent : MonoBehaviour
{
    #region Variables

    public UnityEvent action;
    public float time = 2;
    float currentTime;

    #endregion

    #region Initializers

    void Start()
    {
        // time is copied here in Start rather than in Awake, which lets Create set time after
        // AddComponent. For example, Create(f, 1.5f) calls f on the first frame after 1.5 seconds
        // of scaled time.
        currentTime = time;
    }

    #endregion

    #region Updaters

    void Update()
    {
        currentTime -= Time.deltaTime;
        if (currentTime <= 0)
        {
            action.Invoke();
            Destroy(gameObject);
        }
    }

    #endregion

    #region Public methods

    public static TimedEvent Create(UnityAction evt, float executeTime)
    {
        GameObject newObject = new GameObject("TimedEvent");
        TimedEvent timedEvent = newObject.AddComponent<TimedEvent>();
        timedEvent.action.AddListener(evt);
        timedEvent.time = executeTime;
        return timedEvent;
    }

    #endregion
}
