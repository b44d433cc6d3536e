using UnityEngine;
using UnityEngine.EventSystems;

public class GameFlashcardsDragListener : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
	public GameFlashcards game;
	private int pressed = 0;
	private float storedEnergy = 0;

	void Update()
	{
		if ( storedEnergy != 0 )
		{
			// Limits the fling momentum to 0.08 of a screen per frame.
			storedEnergy = Mathf.Clamp( storedEnergy, -0.08f, 0.08f ); // avoid jumps over the screen
			// Each frame takes a frame-rate scaled fraction of the stored momentum, e.g. at 60 fps
			// about 13%.
			float val = Mathf.Lerp( storedEnergy, 0, Mathf.Clamp01( Time.deltaTime * 8 ) );
			if ( game.inTransition )
			{
				storedEnergy = 0; // prevent bugs of being dragged while pressing the button to change
			}
			else if ( pressed == 0 )
			{
				// Momentum is applied only once every pointer is up, so it continues the swipe
				// after release.
				game.currTransValue += val * 4; // push anim
			}
			storedEnergy -= val * 0.6f; // decay

			// avoid crazy scrolling
			if ( Mathf.Abs( storedEnergy ) < 0.00001f )
			{
				storedEnergy = 0;
			}
		}
	}

	public void OnPointerDown( PointerEventData eventData )
	{
		// Counts pointers so multi-touch only ends the swipe when the last one lifts.
		pressed++;
		game.inSwipe = true;
	}

	public void OnPointerUp( PointerEventData eventData )
	{
		pressed--;
		if ( pressed == 0 )
		{
			game.inSwipe = false;
		}
	}

	public void OnDrag( PointerEventData eventData )
	{
		if ( eventData == null || game.inTransition )
		{
			return;
		}
		// Converts the horizontal drag to a screen spawnDistance wide, so a full-screen drag
		// equals one part; leftward drags give a positive value, towards the next word.
		float amount = -eventData.delta.x / Screen.width * game.spawnDistance;

		game.Drag( amount );
		storedEnergy += amount / game.spawnDistance;
	}
}
