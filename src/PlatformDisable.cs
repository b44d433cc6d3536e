/*
 * Deactivates its GameObject on Awake unless the current platform is listed in enableWhen. An
 * empty list always deactivates it.
 */
using UnityEngine;

public class PlatformDisable : MonoBehaviour
{
	public RuntimePlatform[] enableWhen = new RuntimePlatform[]{};

	void Awake ()
	{
		bool enable = false;
		RuntimePlatform currentPlatform = Application.platform;
		for (int i = 0; i < enableWhen.Length; i ++) {
			if (enableWhen [i] == currentPlatform) {
				enable = true;
				break;
			}
		}
		if (!enable) {
			gameObject.SetActive (false);
		}
	}
}
