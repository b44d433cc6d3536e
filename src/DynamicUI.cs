/*
 * Makes a UI element react to the pointer: it can be dragged, grows while pressed and fires
 * UnityEvents for press, release, hover, drag and a completed tap. When springStrength is
 * positive, Awake creates an invisible sibling "anchor" RectTransform, and while the element is
 * not held, Update pulls its position and rotation back toward that anchor. An optional
 * accelerometer shake can knock it away first. Each Update copies the transforms into the public
 * fields, changes those copies, then writes them back. The pointer handlers change the shared over
 * and holding counters that Update reads.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Dynamic, interactive UI
/// </summary>
public class DynamicUI : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	/// <summary>
	/// When false, drags are still measured but the element does not move.
	/// </summary>
	public bool allowDrag;
	/// <summary>
	/// When true, a drag moves the spring anchor along with the element, so it stays where it is
	/// dropped instead of springing back.
	/// </summary>
	public bool dragAnchor;
	public float springStrength;
	public bool respondClick = true,bringToFront = true;
	public Vector2 clickScaleMod = new Vector2 (1.25f, 1.25f);

	public bool useAccelerometer;

	public UnityEvent onExecute;
	public UnityEvent onPointerDown;
	public UnityEvent onPointerUp;
	public UnityEvent onDrag;
	public UnityEvent onPointerOver;
	public UnityEvent onPointerExit;
	
	/// <summary>
	/// These are counters rather than flags. Each enter or down adds one and each exit or up
	/// subtracts one. Update treats any value above zero as hovered or held.
	/// </summary>
	int over = 0, holding = 0;
	float dragAmount = 0;

	GameObject springObject;
	[HideInInspector]
	public Vector2 localPosition;
	[HideInInspector]
	public Vector2 springLocalPosition;
	[HideInInspector]
	public float rotation;
	[HideInInspector]
	public float springRotation;
	[HideInInspector]
	public Vector2 scale;
	[HideInInspector]
	public float springScale;

	RectTransform myRectTransform, springRectTransform;

	Vector3 lastMousePos = Vector3.zero;
	Vector3 mouseAcceleration = Vector3.zero;
	Vector2 initialClickOffset = Vector2.zero;
	Vector2 lastAccelerometerValue = Vector2.zero;

	/// <summary>
	/// With springStrength at zero or below, no anchor object is made. springRectTransform then
	/// points at this element, and ApplyTransformValues skips the anchor branch.
	/// </summary>
	void CreateAnchor ()
	{
		myRectTransform = GetComponent<RectTransform> ();
		if (springStrength > 0) {
			GameObject go = new GameObject (gameObject.name + " (anchor)");
			springRectTransform = go.AddComponent<RectTransform> ();
			springRectTransform.SetParent (myRectTransform.parent);
			springRectTransform.anchorMin = myRectTransform.anchorMin;
			springRectTransform.anchorMax = myRectTransform.anchorMax;
			springRectTransform.anchoredPosition = myRectTransform.anchoredPosition;
			springRectTransform.rotation = myRectTransform.rotation;
			springObject = go;
		} else {
			springRectTransform = myRectTransform;
		}
	}

	/// <summary>
	/// Copies the parent, anchors, position and rotation onto the anchor again, for use after the
	/// element has been re-parented or moved by other code.
	/// </summary>
	public void ResetAnchor ()
	{
		if (springStrength > 0) {
			springRectTransform.SetParent (myRectTransform.parent);
			springRectTransform.anchorMin = myRectTransform.anchorMin;
			springRectTransform.anchorMax = myRectTransform.anchorMax;
			springRectTransform.anchoredPosition = myRectTransform.anchoredPosition;
			springRectTransform.rotation = myRectTransform.rotation;
		}
	}

	public void SetAnchorPosition (Vector3 pos)
	{
		if (springStrength > 0) {
			springRectTransform.position = pos;
		}
	}

	/* Event handlers */
	#region event handlers
	public void OnPointerDown (PointerEventData eventData)
	{
		// The gap between the press point and the element's pivot is kept, so a drag moves the
		// element without snapping its pivot under the pointer.
		initialClickOffset = (Vector2)Camera.main.ScreenToWorldPoint (eventData.position) - (Vector2)myRectTransform.position;
		holding++;
		dragAmount = 0;
		if (bringToFront) {
			transform.SetAsLastSibling ();
		}
		onPointerDown.Invoke ();
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		onPointerUp.Invoke ();
		holding--;
		// This counts as a tap only if the pointer is still over the element and moved less than
		// 30 pixels in total since the press. Example: drag deltas of 12, 10 and 9 add up to 31,
		// so no onExecute.
		if (over > 0 && dragAmount < 30) {
			onExecute.Invoke ();
		}
	}

	public void OnDrag (PointerEventData eventData)
	{
		// The distance is added before the allowDrag check, so a long drag still stops onExecute
		// on a fixed element.
		dragAmount += eventData.delta.magnitude;
		if (eventData == null || !allowDrag) return;
		// Pending field values are written first so the position set next is not overwritten by
		// stale fields.
		ApplyTransformValues ();
		myRectTransform.position = (Vector2)Camera.main.ScreenToWorldPoint (eventData.position) - initialClickOffset;
		if (dragAnchor) {
			springRectTransform.position = myRectTransform.position;
		}
		onDrag.Invoke ();
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		over++;
		onPointerOver.Invoke ();
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		over--;
		onPointerExit.Invoke ();
	}
	#endregion

	void Awake ()
	{
		CreateAnchor ();
	}

	void LateUpdate ()
	{
		if (holding > 0) {
			// This is a smoothed frame-to-frame pointer velocity, updated only while held. Each
			// frame adds the new delta and then scales the total by 0.6.
			mouseAcceleration += Input.mousePosition - lastMousePos;
			mouseAcceleration *= 0.6f;
			lastMousePos = Input.mousePosition;
		}
	}

	void Update ()
	{
		// Values are re-read every frame, so changes made to the transforms elsewhere, such as by
		// OnDrag, are the starting point.
		RefreshTransformValues ();
		if (holding == 0) {
			if (springStrength > 0) {
				Vector2 shake = Vector2.zero;
				if (useAccelerometer) {
					shake = (Vector2)Input.acceleration - lastAccelerometerValue;
					// Changes in acceleration of 0.2 or less are treated as noise.
					if (shake.magnitude <= 0.2f) shake = new Vector2 (0, 0);
					lastAccelerometerValue = Input.acceleration;
				}

				// The factor (Random.value*2)^4 ranges from 0 up to 16. Example: a random value of
				// 0.75 gives 1.5^4 ≈ 5.06, so a 0.3 shake moves it about 15 units.
				Vector2 newPos = localPosition + shake * 10 * Mathf.Pow (Random.value * 2, 4);
				if (localPosition != newPos)
					localPosition = newPos;
				// The shake kicks the rotation too, and the spring below eases it back.
				float newRot = rotation + shake.magnitude * 12 * Random.Range (-1f, 1f);
				if (rotation != newRot)
					rotation = newRot;

				float dist = Vector2.Distance (springLocalPosition, localPosition);
				if (dist > 0.01f) {
					// The step grows with distance up to 150. Example: strength 1, fixedDeltaTime
					// 0.02 and distance 100 give 1*0.02*100*15 = 30 units this frame.
					localPosition = Vector2.MoveTowards (localPosition, springLocalPosition, springStrength * Time.fixedDeltaTime * Mathf.Min (dist, 150f) * 15f);
				}

				// Mathf.Lerp clamps t to 1, so a large strength or frame time snaps the rotation
				// straight to the anchor's.
				newRot = Mathf.Lerp (rotation, springRotation, 4 * Time.deltaTime * springStrength);
				if (rotation != newRot)
					rotation = newRot;
			}
		}
		if (respondClick) {
			Vector2 newScale;
			if (over > 0 && holding > 0) {
				// This moves halfway toward the target every frame. Example: from 1 toward 1.25 it
				// goes 1.125, then 1.1875, and so on.
				newScale = Vector2.Lerp (scale, clickScaleMod, 0.5f);
			} else {
				newScale = Vector2.Lerp (scale, Vector2.one, 0.5f);
			}
			if (scale != newScale)
				scale = newScale;
		}
		ApplyTransformValues ();
	}

	void ApplyTransformValues ()
	{
		if (myRectTransform.anchoredPosition != localPosition) {
			myRectTransform.anchoredPosition = localPosition;
		}
		if (myRectTransform.localEulerAngles != rotation * Vector3.forward) {
			myRectTransform.localEulerAngles = rotation * Vector3.forward;
		}
		// Adding Vector3.forward keeps the z scale at 1, since the Vector2 cast gives a z of 0.
		if (myRectTransform.localScale != (Vector3)scale + Vector3.forward) {
			myRectTransform.localScale = (Vector3)scale + Vector3.forward;
		}

		if (springRectTransform != myRectTransform) {
			if (springRectTransform.anchoredPosition != springLocalPosition) {
				springRectTransform.anchoredPosition = springLocalPosition;
			}
			if (springRectTransform.localEulerAngles != springRotation * Vector3.forward) {
				springRectTransform.localEulerAngles = springRotation * Vector3.forward;
			}
			if (springRectTransform.localScale != springScale * Vector3.one) {
				springRectTransform.localScale = springScale * Vector3.one;
			}
		}
	}

	void RefreshTransformValues ()
	{
		localPosition = myRectTransform.anchoredPosition;
		// localEulerAngles.z comes back in the range 0 to 360, so a tilt of -10 reads as 350.
		rotation = myRectTransform.localEulerAngles.z;
		scale = myRectTransform.localScale;

		springLocalPosition = springRectTransform.anchoredPosition;
		springRotation = springRectTransform.localEulerAngles.z;
		springScale = springRectTransform.localScale.x;
	}

	void OnDestroy ()
	{
		// springObject is set only when an anchor was created, so elements without a spring
		// destroy nothing here.
		if (springObject != null && springObject != gameObject) {
			Destroy (springObject);
		}
	}
}
