/*
 * Turns pointer drags on the match screen into transition changes on GameMatch, and adds a
 * momentum push after release. pressed counts held pointers, so inSwipe stays true until the last
 * one lifts.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameMatchDragListener : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
	public GameMatch game;
	private int pressed = 0;
	private float storedEnergy = 0;

	void Update()
	{
		if ( storedEnergy != 0 )
		{
			storedEnergy = Mathf.Clamp( storedEnergy, -0.08f, 0.08f ); // avoid jumps over the screen
			// Each frame pushes four times the remaining energy share and removes 0.6 of it, so a
			// capped 0.08 flick adds about 0.53 in total.
			float val = Mathf.Lerp( storedEnergy, 0, Mathf.Clamp01( Time.deltaTime * 8 ) );
			if ( game.inTransition )
			{
				storedEnergy = 0; // prevent bugs of being dragged while pressing the button to change
			}
			else if ( pressed == 0 )
			{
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
		float amount = -eventData.delta.x / Screen.width * game.spawnDistance;

		game.Drag( amount );
		storedEnergy += amount / game.spawnDistance;
	}
}
