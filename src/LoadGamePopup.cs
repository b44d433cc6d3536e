/*
 * Covers the screen while switching between the pack menu and a game. Update runs a stage machine:
 * the image fades in to half alpha, the screen is swapped, one frame passes, and the fade goes on
 * to full alpha before the popup destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadGamePopup : MonoBehaviour {
	public static LoadGamePopup instance = null;
	public Image image;

	private RectTransform rectTransform;
	private int stage = 1;
	private Color imageColor;

	/// <summary>
	/// While this is set, the transition stays frozen at its current stage.
	/// </summary>
	public static GameObject pauseIfExists = null;
	public static bool invert = false;

	void Awake ()
	{
		instance = this;
		rectTransform = GetComponent<RectTransform>();
		stage = 1;
	}

	void SwapScreens()
	{
		if(!invert)
		{
			if(ScreenManager.instance.selectedGameMode == 1)
			{
				ScreenManager.instance.ChangeScreenForced("GameFlashcards");
			} else if(ScreenManager.instance.selectedGameMode == 2)
			{
				ScreenManager.instance.ChangeScreenForced("GameMatch");
			} else if(ScreenManager.instance.selectedGameMode == 3)
			{
				ScreenManager.instance.ChangeScreenForced("GameMemory");
			}
		} else {
			ScreenManager.instance.ChangeScreenForced("PackMenu");
			AudioManager.ChangeBGM(0);
		}
		// invert flips after every swap, so the next transition goes the other way. It flips even
		// when the game mode is not 1, 2 or 3 and no screen changes.
		invert = !invert;
		stage = 3;
		ResourcesManager.Clear();
	}

	void Update()
	{
		if(pauseIfExists != null) { return; }

		imageColor = image.color;
		if(stage == 1 || stage == 4)
		{
			// Alpha rises by 0.5 per second, so a fade starting at 0 reaches the swap at 0.5 after
			// one second.
			imageColor.a += Time.deltaTime * 0.5f;
		} else if(stage == 2)
		{
			SwapScreens();
		} else if(stage == 3)
		{	
			stage = 4;
		}

		if(stage == 1 && imageColor.a >= 0.5f)
		{
			imageColor.a = 0.5f;
			stage = 2;
		}

		if(stage == 4 && imageColor.a >= 1f)
		{
			stage = 5;
			Destroy(gameObject);
		}

		if(imageColor != image.color)
		{
			image.color = imageColor;
		}
	}

	void LateUpdate()
	{
		rectTransform.SetAsLastSibling();
	}
}
