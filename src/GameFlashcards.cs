/*
 * Runs a carousel of word flashcards placed side by side, one slot of spawnDistance width per
 * word. A single transition value in [-1, 1] drives it. NextPart and PreviousPart set it to ±1 to
 * start a slide, and Drag nudges it from touch input. Update either animates the value to ±1,
 * where Move commits the step through the base class, or lets it settle back to 0. SetTransition
 * positions every live part from the value and creates the neighbour about to appear,
 * RemoveFarOnes destroys the others once motion stops, and an idle timer moves to the next card
 * after ten seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameFlashcards : GameSettings
{
	GameObject partReference;
	private string partName = "FlashcardsGamePart";

	public static GameFlashcards flashcards { get; private set; }

	public float spawnDistance
	{
		get
		{
			return _spawnDistance;
		}
	}

	public float animationSpeed
	{
		get
		{
			return _animationSpeed;
		}
	}

	[HideInInspector]
	public bool inTransition;
	[HideInInspector]
	public bool inSwipe;
	[HideInInspector]
	public float currTransValue;
	/// <summary>
	/// Seconds since the last input or movement; Update adds frame time to it and advances the card
	/// once it reaches 10.
	/// </summary>
	public float inputCooldown;

	/// <summary>
	/// Width in canvas units of one card slot: a part at offset 1 sits this far to the left, and
	/// Drag divides by it to get slot widths.
	/// </summary>
	private float _spawnDistance = 2048f;
	private float _animationSpeed = 1.9f;

	protected override void StartGame()
	{
		flashcards = this;
		base.StartGame();
		// get references
		partReference = ResourcesManager.Load<GameObject>( AssetsPath.Objects, partName );
		// create initial part
		var p = CreatePart( currentIndex );
		// CreatePart parks new parts one slot to the right, so the first part is centred here
		// explicitly.
		SetOffset( p, 0 );
		// shout
		p.GetComponent<FlashcardsGamePart>().Shout( 1 );
	}

	public override void NextPart()
	{
		if ( !inTransition )
		{
			ResetInputCD();

			inTransition = true;
			// Exactly 1 tells Update to restart the slide from 0 instead of treating it as already
			// finished.
			currTransValue = 1f;
		}
	}

	public override void PreviousPart()
	{
		if ( !inTransition )
		{
			ResetInputCD();

			inTransition = true;
			currTransValue = -1f;
		}
	}

	public void ResetInputCD()
	{
		inputCooldown = 0;
	}

	public RectTransform CreatePart( int wordIndex )
	{
		// Wraps the index into range so the ends loop: with 5 slots, -1 becomes 4 and 6 becomes 1.
		while ( wordIndex >= objectParts.Count )
		{
			wordIndex -= objectParts.Count;
		}
		while ( wordIndex < 0 )
		{
			wordIndex += objectParts.Count;
		}

		// An existing part is reused; a destroyed one compares equal to null under Unity's object
		// equality and is rebuilt here.
		if ( objectParts[ wordIndex ] == null )
		{
			var g = Instantiate( partReference );
			RectTransform r = g.GetComponent<RectTransform>();
			r.SetParent( this.rectTransform );
			r.localScale = Vector3.one;
			r.offsetMin = Vector3.zero;
			r.offsetMax = Vector3.zero;
			r.anchoredPosition = Vector2.right * spawnDistance;
			FlashcardsGamePart fpart = r.GetComponent<FlashcardsGamePart>();
			// init word values
			fpart.Set( wordIndex );
			objectParts[ wordIndex ] = r;
		}
		return objectParts[ wordIndex ];
	}

	public void RemovePart( int wordIndex )
	{
		while ( wordIndex >= objectParts.Count )
		{
			wordIndex -= objectParts.Count;
		}
		while ( wordIndex < 0 )
		{
			wordIndex += objectParts.Count;
		}

		if ( objectParts[ wordIndex ] != null )
		{
			// The slot keeps its reference, which reads as null once Unity has finished destroying
			// the object.
			Destroy( objectParts[ wordIndex ].gameObject );
		}
	}

	private void Update()
	{
		// if we're on a transition
		if ( inTransition && !inSwipe )
		{
			int sign = Mathf.RoundToInt( Mathf.Sign( currTransValue ) );
			float val = Mathf.Abs( currTransValue );
			// A value of exactly ±1 marks a slide requested by NextPart or PreviousPart;
			// restarting from 0 at speed 1.9 makes it last about half a second.
			if ( val == 1 )
			{
				val = 0;
			}

			val += animationSpeed * Time.deltaTime;
			val = Mathf.Clamp01( val );

			Move( val * sign );
		}
		// if we're not on a transition take off the values
		if ( !inTransition && !inSwipe )
		{
			if ( currTransValue != 0 )
			{
				int sign = currTransValue < 0 ? -1 : 1;
				float val = Mathf.Abs( currTransValue );
				// On release, a value past 0.1 keeps growing until it commits, and a smaller one
				// eases back: 0.3 grows to 1, while 0.05 shrinks to 0.
				if ( val > 0.1f )
				{
					val += animationSpeed * Time.deltaTime;
				}
				else
				{
					val -= animationSpeed * Time.deltaTime;
				}
				val = Mathf.Clamp01( val );

				Move( val * sign );
			}
			else
			{
				RemoveFarOnes();
			}
		}
		// check to switch part automatically
		if ( inputCooldown >= 10 )
		{
			// Move resets the timer every frame, so this countdown only runs while nothing is
			// moving.
			ResetInputCD();
			NextPart();
		}
		else
		{
			inputCooldown += Time.deltaTime;
		}
	}

	private void Move( float target )
	{
		ResetInputCD();
		SetTransition( target );

		// Only an exact ±1 commits the step: it calls the base class, clears the transition,
		// prunes parts, unloads assets and shouts the card at currentIndex.
		if ( Mathf.Abs( target ) == 1 )
		{
			if ( target > 0 )
			{
				base.NextPart();
			}
			else
			{
				base.PreviousPart();
			}
			currTransValue = 0;
			RemoveFarOnes();
			inTransition = false;
			// unload
			ResourcesManager.UnloadUnusedAssets();
			// shout
			objectParts[ currentIndex ].GetComponent<FlashcardsGamePart>().Shout();
		}
	}

	public void Drag( float amount )
	{
		if ( !inTransition )
		{
			// Converts the drag amount to slot widths, so an amount of one spawnDistance adds 1.
			SetTransition( currTransValue + amount / spawnDistance );
			ResetInputCD();
		}
	}

	private void SetTransition( float tValue )
	{
		// Past 0.1, the neighbour on the side the value points to is created before it slides into
		// view; positive values reveal currentIndex + 1.
		if ( Mathf.Abs( tValue ) > 0.1f )
		{
			int sign = Mathf.RoundToInt( Mathf.Sign( tValue ) );
			CreatePart( currentIndex + sign );
		}

		int total = objectParts.Count;
		for ( int i = 0; i < total; i++ )
		{
			if ( objectParts[ i ] != null )
			{
				// Near the list ends, parts on the far side are shifted by total to sit next to
				// the current card: with 10 parts and currentIndex 0, part 9 becomes -1 and goes
				// one slot left instead of nine slots right.
				int ind = i;

				// take off lower indexes
				if ( currentIndex <= 2 && ind >= total - 3 && ind - currentIndex > 1 )
				{
					ind -= total;
				}
				// take off bigger indexes
				if ( currentIndex >= total - 3 && ind <= 2 && currentIndex - ind > 1 )
				{
					ind += total;
				}
				// The next part gets offset t - 1, which puts it (1 - t) slots to the right, so at
				// t = 1 it is centred where the current part was.
				float offset = tValue + ( currentIndex - ind );
				SetOffset( objectParts[ i ], offset );
			}
		}
		currTransValue = tValue;
	}

	private void SetOffset( RectTransform part, float offset )
	{
		part.anchoredPosition = Vector2.left * spawnDistance * offset;
	}

	private void RemoveFarOnes()
	{
		int total = objectParts.Count;
		for ( int i = 0; i < total; i++ )
		{
			if ( objectParts[ i ] != null )
			{
				int ind = i;

				// take off lower indexes
				if ( currentIndex <= 2 && ind >= total - 3 )
				{
					ind -= total;
				}
				// take off bigger indexes
				if ( currentIndex >= total - 3 && ind <= 2 )
				{
					ind += total;
				}

				// Destroys each existing part whose adjusted index differs from currentIndex.
				if ( Mathf.Abs( currentIndex - ind ) > 0 )
				{
					RemovePart( i );
				}
			}
		}
	}

	public void PlaySound( int languageIndex )
	{
		ResetInputCD();
		PlayWordAudioUnique( languageIndex );
	}

	public void Shout()
	{
		int total = objectParts.Count;
		if ( currentIndex >= 0 && currentIndex < total )
		{
			if ( objectParts[ currentIndex ] != null )
			{
				FlashcardsGamePart part = objectParts[ currentIndex ].GetComponent<FlashcardsGamePart>();
				if ( part != null )
				{
					part.Shout();
				}
			}
		}
		ResetInputCD();
	}
}
