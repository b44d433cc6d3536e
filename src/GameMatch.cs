/*
 * Moves the matching game's word cards like a carousel, with no idle timer. A transition value in
 * [-1, 1] is set by NextPart, PreviousPart or Drag. Update animates that value, Move commits it
 * through the base class at ±1, and SetTransition turns it into card positions. Parts are created
 * lazily per word slot, receive this game in Set so they can request NextPart, and are destroyed
 * by RemoveFarOnes once motion stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMatch : GameSettings
{
	GameObject partReference;
	private string partName = "MatchGamePart";

	public static GameMatch match { get; private set; }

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
	/// One card slot in canvas units; card positions and drag conversion both scale by it.
	/// </summary>
	private float _spawnDistance = 2048f;
	private float _animationSpeed = 1.9f;

	protected override void StartGame()
	{
		match = this;
		base.StartGame();
		// get references
		partReference = ResourcesManager.Load<GameObject>( AssetsPath.Objects, partName );
		// create initial part
		var p = CreatePart( currentIndex );
		SetOffset( p, 0 );
		// shout
		p.GetComponent<MatchGamePart>().Shout( 1 );
	}

	public override void NextPart()
	{
		if ( !inTransition )
		{
			inTransition = true;
			// Update treats exactly ±1 as a fresh slide and restarts it from 0.
			currTransValue = 1f;
		}
	}

	public override void PreviousPart()
	{
		if ( !inTransition )
		{
			inTransition = true;
			currTransValue = -1f;
		}
	}

	public RectTransform CreatePart( int wordIndex )
	{
		// Wraps the index so neighbours of the ends loop: with 4 slots, -1 becomes 3 and 5 becomes
		// 1.
		while ( wordIndex >= objectParts.Count )
		{
			wordIndex -= objectParts.Count;
		}
		while ( wordIndex < 0 )
		{
			wordIndex += objectParts.Count;
		}

		// A slot whose part was destroyed reads as null under Unity's equality, so it is rebuilt.
		if ( objectParts[ wordIndex ] == null )
		{
			var g = Instantiate( partReference );
			RectTransform r = g.GetComponent<RectTransform>();
			r.SetParent( this.rectTransform );
			r.localScale = Vector3.one;
			r.offsetMin = Vector3.zero;
			r.offsetMax = Vector3.zero;
			r.anchoredPosition = Vector2.right * spawnDistance;
			MatchGamePart fpart = r.GetComponent<MatchGamePart>();
			// init word values
			fpart.Set( wordIndex, this );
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
			// The reference stays in the list and reads as null once the destruction completes.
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
			// At speed 1.9, a full slide from 0 takes about 0.53 s.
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
				// After a drag, 0.1 is the threshold: above it the card slides on and commits, at
				// or below it the card returns to 0.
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
	}

	private void Move( float target )
	{
		SetTransition( target );

		// Only an exact ±1, which Mathf.Clamp01 makes reachable, commits the step and shouts the
		// new current card.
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
			objectParts[ currentIndex ].GetComponent<MatchGamePart>().Shout();
		}
	}

	public void Drag( float amount )
	{
		if ( !inTransition )
		{
			// Ignored while an animated slide runs, so touch cannot fight it.
			SetTransition( currTransValue + amount / spawnDistance );
		}
	}

	private void SetTransition( float tValue )
	{
		// Creates the neighbour in the direction of travel once the value passes 0.1.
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
				// With 10 parts and currentIndex 9, part 0 becomes 10, so it is placed one slot to
				// the right as the wrapped next card.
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
				// The current card sits t slots to the left; part currentIndex + 1 sits (1 - t)
				// slots to the right.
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

				// Any part whose adjusted index is not currentIndex is destroyed.
				if ( Mathf.Abs( currentIndex - ind ) > 0 )
				{
					RemovePart( i );
				}
			}
		}
	}

	public void PlaySound( int languageIndex )
	{
		PlayWordAudioUnique( languageIndex );
	}

	public void Shout()
	{
		int total = objectParts.Count;
		if ( currentIndex >= 0 && currentIndex < total )
		{
			if ( objectParts[ currentIndex ] != null )
			{
				MatchGamePart part = objectParts[ currentIndex ].GetComponent<MatchGamePart>();
				if ( part != null )
				{
					part.Shout();
				}
			}
		}
	}
}
