/*
 * Lets the player pick the language to learn and marks the current choice with a pin. The string
 * "null" in Settings.learningLanguage means no choice has been made yet. In that case the popup
 * cannot be dismissed, dims to zero, and closes itself half a second after a pick. Otherwise a
 * pick runs for about 1.1 seconds, stops the DynamicUI children and goes back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class LanguagePopup : UIPopup
{
	public GameObject pinPt, pinEn, pinEs, pinDe, pinFr, pinIt, exitBtn, debug, audioContainer;

	/// <summary>
	/// Set by the first pick and never cleared here, so only one pick per popup takes effect.
	/// </summary>
	private bool locked = false;

	protected override void Awake()
	{
		base.Awake();
		UpdatePins(Settings.learningLanguage);
		// With no language chosen there is nothing to return to, so the exit button is hidden.
		if(Settings.learningLanguage == "null")
		{
			exitBtn.SetActive(false);
		}
		if(debug != null)
		{
			debug.SetActive(Debug.isDebugBuild);
		}
	}

	protected override void BeginDim()
	{
		if(Settings.learningLanguage == "null")
		{
			screenManager.dimmer.Dim(0f);
		} else {
			base.BeginDim();
		}
	}

	public void Change(string langId)
	{
		if(!locked)
		{
			if(Settings.learningLanguage == "null")
			{
				ChangeLearningLanguage(langId);
				UpdatePins(langId);
				locked = true;
				Invoke("End", 0.5f);
			} else {
				StartCoroutine(BackAfterPlay());
				ChangeLearningLanguage(langId);
				UpdatePins(langId);
			}
		}
	}

	public void TryEnd()
	{
		// Closing is refused until a language has been chosen.
		if(Settings.learningLanguage != "null")
		{
			End();
		}
	}

	public IEnumerator BackAfterPlay()
	{
		locked = true;
		yield return new WaitForSeconds(0.1f);
		// The DynamicUI children are disabled for the remaining second before Back.
		DynamicUI[] dyns = GetComponentsInChildren<DynamicUI>();
		for(int i = 0; i < dyns.Length; i++)
		{
			dyns[i].enabled = false;
		}
		yield return new WaitForSeconds(1f);
		Back();
	}

	public void UpdatePins(string langId)
	{
		// Shows at most one pin. "null" shows none, and any id not listed here, "en" among them,
		// shows the English pin.
		if(langId == "null")
		{
			pinPt.SetActive(false);
			pinEn.SetActive(false);
			pinEs.SetActive(false);
			pinDe.SetActive(false);
			pinFr.SetActive(false);
			pinIt.SetActive(false);
		} else if(langId == "pt")
		{
			pinPt.SetActive(true);
			pinEn.SetActive(false);
			pinEs.SetActive(false);
			pinDe.SetActive(false);
			pinFr.SetActive(false);
			pinIt.SetActive(false);
		} else if(langId == "es")
		{
			pinPt.SetActive(false);
			pinEn.SetActive(false);
			pinEs.SetActive(true);
			pinDe.SetActive(false);
			pinFr.SetActive(false);
			pinIt.SetActive(false);
		} else if(langId == "de")
		{
			pinPt.SetActive(false);
			pinEn.SetActive(false);
			pinEs.SetActive(false);
			pinDe.SetActive(true);
			pinFr.SetActive(false);
			pinIt.SetActive(false);
		} else if(langId == "fr")
		{
			pinPt.SetActive(false);
			pinEn.SetActive(false);
			pinEs.SetActive(false);
			pinDe.SetActive(false);
			pinFr.SetActive(true);
			pinIt.SetActive(false);
		} else if(langId == "it")
		{
			pinPt.SetActive(false);
			pinEn.SetActive(false);
			pinEs.SetActive(false);
			pinDe.SetActive(false);
			pinFr.SetActive(false);
			pinIt.SetActive(true);
		} else {
			pinPt.SetActive(false);
			pinEn.SetActive(true);
			pinEs.SetActive(false);
			pinDe.SetActive(false);
			pinFr.SetActive(false);
			pinIt.SetActive(false);
		}
	}
}
