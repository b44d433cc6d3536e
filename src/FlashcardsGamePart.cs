/*
 * Fills one card from GameSettings and counts, in a dictionary shared by all cards, how many cards
 * hold each sprite; OnDestroy unloads a sprite only when its last holder goes. Shout plays the
 * first language's sound and starts a pulse that Update runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One flashcard: the word's picture, its texts in the game's language order and the shout
/// animation.
/// </summary>
public class FlashcardsGamePart : MonoBehaviour
{
	private Sprite sprite;

	public Image partImage;
	/// <summary>
	/// partTexts[i] shows the word in the game's i-th language.
	/// </summary>
	public Text[] partTexts = new Text[0];
	public RectTransform obj;

	public float shoutDuration = 0.5f;
	public float shoutScale = 1.1f;

	private static Dictionary<Sprite, int> usedSprites = new Dictionary<Sprite, int>();

	/// <summary>
	/// -1 means no pulse is running; Shout sets it to 1.
	/// </summary>
	private float animValue = -1;

	public void Set( int wordIndex )
	{
		for ( int i = 0; i < partTexts.Length; i++ )
		{
			partTexts[ i ].text = GameSettings.instance.GetWordString( i, wordIndex );
		}

		if ( partImage != null )
		{
			sprite = GameSettings.instance.GetWordSprite( wordIndex );

			if ( sprite != null )
			{
				partImage.sprite = sprite;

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
	}

	private void OnDestroy()
	{
		if ( sprite != null && usedSprites.ContainsKey( sprite ) )
		{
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
		// Invoke reaches the parameterless Shout, which cancels any other delayed shout still
		// pending on this card.
		Invoke( "Shout", delay );
	}

	public void Shout()
	{
		CancelInvoke( "Shout" );
		PlaySound( 0 );
		animValue = 1;
	}

	public void PlaySound( int languageIndex )
	{
		GameFlashcards.flashcards.PlaySound( languageIndex );
	}

	private void Update()
	{
		if ( animValue >= 0 )
		{
			// animValue falls from 1 to 0. With shoutScale 1.1, the scale is 1.1 at 1, 2.2 at 0.5
			// and 1.1 again near 0, then it resets to 1.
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
