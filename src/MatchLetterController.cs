/*
 * Spells out a word as letter slots under a match card. It builds the slots when the game settings
 * have initialised, or waits for onGameInit. Every letter that is not a space or hyphen is
 * appended to the card's letters and lettersRects lists at the same position, and OnReleasePin
 * relies on those lists staying parallel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MatchLetterController : MonoBehaviour
{
	[Range( 0, 5 )]
	public int languageIndex;

	private int wordIndex;
	private RectTransform rectTransform;
	public Text extra;

	private List<GameObject> letters = new List<GameObject>();
	public Color filledColor = Color.white;
	private MatchGamePart matchGamePart;

	public void Init( int index, MatchGamePart part )
	{
		wordIndex = index;
		matchGamePart = part;
		rectTransform = GetComponent<RectTransform>();
		// Subscribes only when initialisation has not happened yet; OnDestroy removes the handler
		// either way.
		if ( GameSettings.hasInit )
		{
			SetAsset();
		}
		else
		{
			GameSettings.onGameInit += SetAsset;
		}
	}

	private void OnDestroy()
	{
		GameSettings.onGameInit -= SetAsset;
	}

	public void SetAsset()
	{
		// Clears previous slot objects, so a repeated SetAsset rebuilds the row.
		foreach ( var l in letters )
		{
			Destroy( l );
		}
		letters.Clear();

		string wordString = GameSettings.instance.GetWordString( languageIndex, wordIndex ).ToLower();
		var letterPrefab = ResourcesManager.Load<GameObject>( AssetsPath.Objects, "MatchLetter" );

		// Check if the words should be broked down
		// This works for learning languages that don't uppercase names...
		if ( wordString.Length >= 13 && wordString.Contains( " " ) )
		{
			// A word of 13 or more characters that contains a space is split. Everything but the
			// last word goes into the extra label, and only the last word is spelled out: "aa bb
			// cc ddddd" shows "AA BB CC" and five d slots.
			string[] words = wordString.Split( new string[] { " " }, System.StringSplitOptions.None );
			wordString = string.Empty;
			// first in other label
			for ( int w = 0; w < words.Length - 1; w++ )
			{
				wordString += " " + words[ w ];
			}
			// Substring(1) drops the leading space added by the concatenation loop.
			extra.text = wordString.Substring( 1 ).ToUpper();
			extra.gameObject.SetActive( true );
			// second in correct label
			wordString = words[ words.Length - 1 ];
		}
		else
		{
			extra.text = string.Empty;
			extra.gameObject.SetActive( false );
		}

		for ( int i = 0; i < wordString.Length; i++ )
		{
			// One slot per character, taken one UTF-16 unit at a time.
			string letter = wordString.Substring( i, 1 );

			GameObject g = Instantiate( letterPrefab );
			RectTransform r = g.GetComponent<RectTransform>();
			r.SetParent( rectTransform );
			Text text = r.GetComponentInChildren<Text>();
			text.text = letter.ToUpper(); // only captalize because we just use alphabet language
			// check to see if it should be hiden and added
			if ( letter == " " || letter == "-" )
			{
				// Spaces and hyphens are shown as already filled and are never registered as match
				// targets.
				r.GetComponent<Image>().color = Color.clear;
				text.color = filledColor;
			}
			else
			{
				matchGamePart.letters.Add( letter );
				matchGamePart.lettersRects.Add( r );
			}

			letters.Add( r.gameObject );
		}
	}

	public void PlaySound( string letter )
	{
		AudioManager.NewSound( "alphabet/" + letter, AssetsPath.LocalizationAudio, true, Settings.learningLanguage, -1 );
	}
}
