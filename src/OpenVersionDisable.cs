/*
 * A component whose Awake is empty, so adding it does nothing.
 */
using UnityEngine;

public class OpenVersionDisable : MonoBehaviour
{
	void Awake ()
	{
	}
}
