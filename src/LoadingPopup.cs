/*
 * Shows a spinner while an operation runs. CallLoading opens the popup and returns its Finish
 * method. The caller invokes that method with the outcome, which runs the matching callbacks and
 * closes the spinner.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class LoadingPopup : UIPopup
{
	protected static List<LoadingPopup> instances = new List<LoadingPopup>();

	public RectTransform objToRotate;
	public float rotationSpeed = 360f;

	public UnityAction onSuccess, onFailure;
	public UnityAction<bool> onEnd;

	protected override void Init ()
	{
		base.Init();
	}

	void Update ()
	{
		// Turns by rotationSpeed degrees per second, lowering the z angle. The default of 360
		// makes one turn per second.
		objToRotate.localEulerAngles = objToRotate.localEulerAngles + (Vector3.back * (rotationSpeed * Time.deltaTime));
	}

	public void Finish(bool result)
	{
		// The success or failure callback runs before onEnd, and the popup closes only after all
		// of them return.
		if(result)
		{
			if(onSuccess != null) onSuccess();
		} else {
			if(onFailure != null) onFailure();
		}

		if(onEnd != null)
		{
			onEnd(result);
		}

		instances.Remove(this);
		End();
	}

	public static UnityAction<bool> CallLoading(UnityAction success, UnityAction failure)
	{
		LoadingPopup loadingPopup = ScreenManager.instance.CreatePopup("LoadingPopup") as LoadingPopup;
		instances.Insert(0, loadingPopup);

		loadingPopup.onSuccess = success;
		loadingPopup.onFailure = failure;

		return loadingPopup.Finish;
	}

	public static UnityAction<bool> CallLoading(UnityAction<bool> result)
	{
		LoadingPopup loadingPopup = ScreenManager.instance.CreatePopup("LoadingPopup") as LoadingPopup;
		instances.Insert(0, loadingPopup);

		loadingPopup.onEnd = result;

		return loadingPopup.Finish;
	}

	public delegate void OnFinish(bool result);
}
