/*
 * Writes "v" and the application version into this object's Text, when one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionChecker : MonoBehaviour {

	void Awake () {
        Text versionText = GetComponent <Text>();
        if(versionText != null) {
            versionText.text = "v" + Application.version;
        }

    }
}
