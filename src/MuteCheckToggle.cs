/*
 * Shows the image while AudioManager.mute is set, and on a DynamicUI tap calls setMute on the
 * AudioManager of SingleTotem.instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class MuteCheckToggle : MonoBehaviour
{
    public static MuteCheckToggle instance;
    public Image img;

    private void Start()
    {
        instance = this;
        SetMuteFeedback();

        gameObject.GetComponent<DynamicUI>().onExecute.AddListener(() => {
            SingleTotem.instance.GetComponent<AudioManager>().setMute();

        });
    }

    public void SetMuteFeedback()
    {
        img.enabled = AudioManager.mute;
    }
}
