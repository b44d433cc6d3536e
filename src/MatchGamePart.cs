/*
 * Builds one word card for the matching game and handles letters dropped onto it. Set fills its
 * labels and image and reference-counts its sprite in a static table. It then hands off to the
 * letter and pin controllers, which fill the parallel letters and lettersRects lists. OnReleasePin
 * matches a dropped pin to an unfilled slot of the same letter and animates it in. After the last
 * slot fills, the card shouts and asks the game for the next part.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class MatchGamePart : MonoBehaviour
{
	private Sprite sprite;
	private GameMatch game;

	public int myPartIndex;
	public Image partImage;
	public Text partFirstText;
	public Text partSecondText;
	public MatchLetterController letterController;
	public MatchPinController pinController;
	public RectTransform obj;
	public RectTransform paint;
	public Transform ringu;

	public float shoutDuration = 0.5f;
	public float shoutScale = 1.1f;
	/// <summary>
	/// Largest distance in world units between a pin and a letter slot that still counts as a
	/// match.
	/// </summary>
	public float acceptRange = 300;

	public List<string> letters = new List<string>();
	public List<RectTransform> lettersRects = new List<RectTransform>();

	public AnimationCurve stampRepositionAnim = new AnimationCurve();
	private float stampTime = 0.3f;
	public AnimationCurve stampScale = new AnimationCurve();

	private float starsTime = 0.2f;
	public AnimationCurve starsScale = new AnimationCurve();
	public AnimationCurve starsOpacity = new AnimationCurve();

	/// <summary>
	/// Shared by every part: counts how many live parts use each sprite, so OnDestroy unloads a
	/// sprite only when its last user goes.
	/// </summary>
	private static Dictionary<Sprite, int> usedSprites = new Dictionary<Sprite, int>();

	/// <summary>
	/// Shout animation progress, running from 1 down to 0; a negative value means idle.
	/// </summary>
	private float animValue = -1;

	public void Set( int index, GameMatch gameReference )
	{
		game = gameReference;
		myPartIndex = index;

		if ( partImage != null )
		{
			if ( partFirstText != null )
			{
				// Language 1 fills the first label and language 2 the second, both upper-cased.
				partFirstText.text = GameSettings.instance.GetWordString( 1, index ).ToUpper();
			}

			if ( partSecondText != null )
			{
				partSecondText.text = GameSettings.instance.GetWordString( 2, index ).ToUpper();
			}

			sprite = GameSettings.instance.GetWordSprite( index );
			
			if ( sprite != null )
			{
				partImage.sprite = sprite;

				// Two cards showing the same sprite bring its count to 2.
				if ( !usedSprites.ContainsKey( sprite ) )
				{
					usedSprites.Add( sprite, 1 );
				}
				else
				{
					usedSprites[ sprite ]++;
				}
			}
			partImage.SetNativeSize();
		}

		if ( paint != null )
		{
			paint.localEulerAngles = Vector3.forward * UnityEngine.Random.Range( 0f, 360f );
		}

		letterController.Init( index, this );
		pinController.Init( index, this );
	}

	public void OnReleasePin( RectTransform pinTransform, string letter )
	{
		int total = letters.Count;
		float range = acceptRange;
		for ( int i = 0; i < total; i++ )
		{
			// Uses the first slot holding this letter within acceptRange; each filled slot is set
			// to string.Empty, so it never matches again.
			if ( letters[ i ] == letter && Vector2.Distance( pinTransform.position, lettersRects[ i ].position ) <= range )
			{
				// connects
				letters[ i ] = string.Empty;
				DynamicUI dUI = pinTransform.GetComponent<DynamicUI>();

				// animation and disappearance
				dUI.SetAnchorPosition( lettersRects[ i ].position );
				Destroy( dUI );
				// last is true only when every slot is empty, so only the final match leads to
				// NextPart.
				bool last = true;
				for ( int j = 0; j < total; j++ )
				{
					if ( letters[ j ] != string.Empty )
					{
						last = false;
					}
				}
				StartCoroutine( PinAnimation( lettersRects[ i ], pinTransform, last ) );
				break;
			}
		}

		// Plays the letter sound on every release, matched or not.
		PlayLetterSound( LanguageManager.RemoveDiacritics( letter ) );
	}

	private IEnumerator PinAnimation( RectTransform letter, RectTransform pin, bool last )
	{
		Image letterImage = letter.GetComponent<Image>();
		Text letterText = letter.GetComponentInChildren<Text>();
		Text pinText = pin.GetComponentInChildren<Text>();

		float startTime = Time.time;
		float progress = 0;
		Vector2 startPos = pin.position;
		Vector3 startSca = pin.localScale;
		// to letter animation
		startTime = Time.time;
		progress = 0;
		// Moves the pin onto the letter over stampTime (0.3 s); the break after drawing makes the
		// final frame land exactly at progress 1.
		while ( progress <= 1 )
		{
			pin.position = Vector2.Lerp( startPos, letter.position, stampRepositionAnim.Evaluate( progress ) );
			pin.localScale = Vector3.Lerp( startSca, Vector3.one, progress ) * stampScale.Evaluate( progress );

			if ( progress >= 1 )
			{
				break;
			}

			yield return new WaitForEndOfFrame();
			progress = Mathf.Clamp01( ( Time.time - startTime ) / stampTime );
		}
		// The slot's background is hidden and its text takes the pin's colour before the pin is
		// destroyed.
		letterImage.color = Color.clear;
		letterText.color = pinText.color;
		Destroy( pin.gameObject );

		// stars animation
		GameObject stars = Instantiate( ResourcesManager.Load<GameObject>( AssetsPath.Objects, "Stars" ) );
		RectTransform rect = stars.GetComponent<RectTransform>();
		// The stars go on the letter's grandparent at the letter's position and grow and fade over
		// starsTime (0.2 s).
		rect.SetParent( letter.parent.parent );
		rect.localScale = Vector3.one;
		rect.position = letter.position;
		rect.localEulerAngles = Vector3.forward * ( UnityEngine.Random.value * 360f );
		Image[] starImages = stars.GetComponentsInChildren<Image>();
		Vector2 initialSize = rect.sizeDelta;

		UIEventHelper.instance.PlaySound( "fx_letterMatch" );
		// stars animation
		startTime = Time.time;
		progress = 0;
		while ( progress <= 1 )
		{
			rect.sizeDelta = initialSize * starsScale.Evaluate( progress );
			float opacity = starsOpacity.Evaluate( progress );
			for ( int i = 0; i < starImages.Length; i++ )
			{
				Color c = starImages[ i ].color;
				c.a = opacity;
				starImages[ i ].color = c;
			}

			if ( progress >= 1 )
			{
				break;
			}

			yield return new WaitForEndOfFrame();
			progress = Mathf.Clamp01( ( Time.time - startTime ) / starsTime );
		}
		Destroy( stars );

		if ( last )
		{
			// Pauses 0.5 s, shouts, then waits shoutDuration plus one second (1.5 s by default)
			// before advancing.
			yield return new WaitForSeconds( 0.5f );
			Shout();
			yield return new WaitForSeconds( shoutDuration + 1 );
			game.NextPart();
		}
	}

	private void OnDestroy()
	{
		if ( sprite != null && usedSprites.ContainsKey( sprite ) )
		{
			// With a count of 2, a destroy leaves 1; at 1, the entry is removed and the sprite
			// unloaded.
			if ( usedSprites[ sprite ] > 1 )
			{
				usedSprites[ sprite ]--;
			}
			else
			{
				usedSprites.Remove( sprite );
				ResourcesManager.Unload( sprite );
			}
		}
	}

	public void Shout( float delay )
	{
		Invoke( "Shout", delay );
	}

	public void Shout()
	{
		// Cancels any pending delayed Shout, so calling it directly does not make it play twice.
		CancelInvoke( "Shout" );
		PlaySound( 0 );
		animValue = 1;
	}

	public void PlaySound( int languageIndex )
	{
		GameMatch.match.PlaySound( languageIndex );
	}

	public void PlayLetterSound( string letter )
	{
		AudioManager.NewSound( "alphabet/" + letter, AssetsPath.LocalizationAudio, true, Settings.learningLanguage, letter.GetHashCode() );
	}

	private void Update()
	{
		if ( animValue >= 0 )
		{
			// Scale is shoutScale times (2 - |a - 0.5| × 2): 1.1 at a = 1, 2.2 at a = 0.5, back to
			// 1.1 near 0, then reset to one.
			obj.localScale = Vector3.one * shoutScale * ( 1 + ( 1f - Mathf.Abs( animValue - 0.5f ) * 2f ) );
			animValue -= Time.deltaTime / shoutDuration;
			if ( animValue <= 0 )
			{
				animValue = -1;
				obj.localScale = Vector3.one;
			}
		}
	}
}
