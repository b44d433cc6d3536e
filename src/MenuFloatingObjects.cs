/*
 * Animates the menu's thumbnail sprites. Each child sprite gets a random pack picture and tilt,
 * slides up into place on Show and down out of view on Hide, and can be dragged and flung by touch
 * while shown. A drag links a temporary kinematic anchor to the touched sprite through a
 * HingeJoint2D and moves that anchor after the finger. The sprite's Rigidbody2D exists only during
 * a drag and the settling that follows it. The state flag gates new drags and ends running ones,
 * while doneInit and doneEnd select which slide Update plays, timed from lastAwake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuFloatingObjects : MonoBehaviour {
	public static MenuFloatingObjects instance;

	private SpriteRenderer[] rends = new SpriteRenderer[0];
	private Vector3[] startingPos = new Vector3[0];
	private RectTransform objectToFollow;

	private Vector2 lastAccelerometerValue = Vector2.zero;
	private bool isShaking = false;

	private Vector3[] randPos;

	private bool state = false;
	private bool doneInit, doneEnd;
	private float lastAwake;

	void Start()
	{
		instance = this;

		rends = GetComponentsInChildren<SpriteRenderer>();
		startingPos = new Vector3[rends.Length];
		randPos = new Vector3[rends.Length];

		// The list is taken to hold one "all" bundle, which is skipped. For [a, all, b], length is
		// 2: i = 0 reads a, and at i = 1 the bundle is met, so alli becomes 1 and b is read.
		int length = ThemePackController.instance.packList.Count - 1;
		string[] packIds = new string[length];
		int[] packWordsCount = new int[length];
		int alli = 0;
		for(int i = 0; i < length; i++)
		{
			if(ThemePackController.instance.packList[i].id == "all")
			{
				alli++;
			}
			packIds[i] = ThemePackController.instance.packList[i + alli].id;
			packWordsCount[i] = ThemePackController.instance.packList[i + alli].words.Count;
		}

		for(int i = 0; i < rends.Length; i++)
		{
			startingPos[i] = rends[i].transform.localPosition;
			rends[i].transform.eulerAngles = Vector3.forward * Random.Range(0, 20f) * (Random.value < 0.5f ? -1 : 1);
			int p = Random.Range(0, length);
			// The integer Random.Range excludes its upper bound, so the picture number runs from 1
			// to the pack's word count, giving a path such as the pack id + "/3_thumb".
			rends[i].sprite = ResourcesManager.Load<Sprite>(AssetsPath.ThemePacksAssets, packIds[p] + "/" + Random.Range(1, packWordsCount[p] + 1).ToString("0") + "_thumb");
			// This collider is what the layer-masked raycast in CreateDrag hits.
			rends[i].gameObject.AddComponent<CircleCollider2D>();
		}
	}
	
	public void Show()
	{
		CancelInvoke("TurnOff");
		TurnOn();
	}

	public void Hide()
	{
		StopAllCoroutines();
		state = false;
		// The stopped drags leave their anchor objects behind.
		foreach(HingeJoint2D joint in FindObjectsOfType<HingeJoint2D>())
			Destroy(joint.gameObject);

		// These flags select the slide-out in Update. TurnOff deactivates the sprites two seconds
		// later unless Show cancels it first.
		doneInit = true;
		doneEnd = false;
		lastAwake = Time.time;

		// Colliders are switched off and rigidbodies removed, so no new drag can start and physics
		// stops moving the sprites while they slide out.
		for(int i = 0; i < rends.Length; i++)
		{
			rends[i].GetComponent<Collider2D>().enabled = false;
			if(rends[i].GetComponent<Rigidbody2D>() != null)
			{
				Destroy(rends[i].GetComponent<Rigidbody2D>());
			}
		}

		Invoke("TurnOff", 2f);
	}

	void TurnOff()
	{
		CancelInvoke("TurnOff");
		for(int i = 0; i < rends.Length; i++)
		{
			rends[i].gameObject.SetActive(false);
		}
	}

	void TurnOn()
	{
		state = true;

		doneInit = false;
		doneEnd = true;
		lastAwake = Time.time;

		for(int i = 0; i < rends.Length; i++)
		{
			rends[i].gameObject.SetActive(true);
			// Each sprite starts 500 to 2000 units below its resting place, so the sprites arrive
			// staggered. Their colliders are enabled only once the slide-in completes.
			rends[i].transform.localPosition = startingPos[i] + (Random.Range(500f, 2000f) * Vector3.down);
			rends[i].transform.eulerAngles = Vector3.forward * Random.Range(0, 20f) * (Random.value < 0.5f ? -1 : 1);
		}
	}

	public void SetObjToFollow(RectTransform obj)
	{
		objectToFollow = obj;
	}

	void Update()
	{
		if(!doneInit)
		{
			// Each frame blends from the current position with a weight equal to the cube of the
			// seconds since lastAwake. At 0.5 s the weight is 0.125, and at 1 s it is 1, which
			// snaps the sprites to the target and ends the slide.
			float lerpFactor = Mathf.Clamp01(Time.time - lastAwake);
			if(lerpFactor == 1)
			{
				doneInit = true;
				for(int i = 0; i < rends.Length; i++)
				{
					rends[i].GetComponent<Collider2D>().enabled = true;
				}
			}
				
			for(int i = 0; i < rends.Length; i++) 
			{
				rends[i].transform.localPosition = Vector3.Lerp(rends[i].transform.localPosition, startingPos[i], Mathf.Pow(lerpFactor, 3));
			}
		}

		if(!doneEnd)
		{
			float lerpFactor = Mathf.Clamp01(Time.time - lastAwake);
			if(lerpFactor == 1)
			{
				doneEnd = true;
			}
				
			for(int i = 0; i < rends.Length; i++) 
			{
				rends[i].transform.localPosition = Vector3.Lerp(rends[i].transform.localPosition, startingPos[i] + 500 * Vector3.down, Mathf.Pow(lerpFactor, 3));
			}
		}

		if(objectToFollow != null)
		{
			// Follows the x and y of the given RectTransform's anchored position while keeping its
			// own z.
			Vector3 newPos = new Vector3(objectToFollow.anchoredPosition.x, objectToFollow.anchoredPosition.y, transform.position.z);
			if(transform.position != newPos)
			{
				transform.position = newPos;
			}
		}

		for(int i = 0; i < Input.touches.Length; i++)
		{
			if(Input.touches[i].phase == TouchPhase.Began && state)
			{
				CreateDrag(Input.touches[i].position, Input.touches[i].fingerId);
			}
		}
	}

	private void CreateDrag(Vector2 pos, int fingerId)
	{
		// Only colliders on layer 8 are hit, and a zero direction makes the cast a test of the
		// touched point.
		LayerMask mask = (1 << 8);
		var ray = Camera.main.ScreenToWorldPoint(pos);
		var hit2d = Physics2D.Raycast(ray, Vector2.zero, Mathf.Infinity, mask);
		if (hit2d.collider != null)
		{
			if(hit2d.collider.gameObject.GetComponent<Rigidbody2D>() == null)
			{
				hit2d.collider.gameObject.AddComponent<Rigidbody2D>();
			} else {
				hit2d.collider.gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
			}
			// With gravity off, the body moves only through the joint and the fling.
			hit2d.rigidbody.gravityScale = 0;

			GameObject g = new GameObject("Rigidbody2D Dragger");
			Rigidbody2D body = g.AddComponent<Rigidbody2D>();
			HingeJoint2D joint = g.AddComponent<HingeJoint2D>();
			body.isKinematic = true;
			joint.enabled = true;
			joint.autoConfigureConnectedAnchor = false;
			joint.transform.position = hit2d.point;
			joint.connectedBody = hit2d.rigidbody;
			Vector3 localAnchor = hit2d.collider.transform.InverseTransformPoint(hit2d.point);
			joint.connectedAnchor = localAnchor;

			// The kinematic anchor sits at the touch point, and the hinge links it to the body at
			// the same point in the body's local space.
			StartCoroutine(DragObject(hit2d.fraction, hit2d.rigidbody, fingerId, joint));
		}
	}

	IEnumerator DragObject(float distance, Rigidbody2D bod, int fingerId, HingeJoint2D joint)
	{
		bod.isKinematic = false;

		float oldDrag = 2f;
		float oldAngularDrag = joint.connectedBody.angularDrag;
		// High drag makes the body trail the anchor without overshooting. On release, drag is set
		// to 2 and the angular drag is restored.
		joint.connectedBody.drag = 100f;
		joint.connectedBody.angularDrag = 5f;

		float deltaTravel = 1f;
		Vector3 storedSpeed = Vector3.zero;
		Vector3 oldPos = joint.transform.position;
		if(fingerId != -1)
		{
			Touch touch = GetTouch(fingerId);
			// An absent finger yields a canceled touch, which ends the loop.
			while(touch.fingerId == fingerId && (state && (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)))
			{
				var ray = Camera.main.ScreenPointToRay(touch.position);
				var newpos = ray.GetPoint(distance);
				// deltaTravel grows with each frame's gap, so the anchor follows less closely the
				// farther it has moved. A 200-unit gap multiplies it by 1.1, giving a blend of
				// about 0.91.
				deltaTravel *= 1f + ((newpos - joint.transform.position).magnitude * 0.0005f);
				joint.transform.position = Vector3.Lerp(joint.transform.position, newpos, 1f/deltaTravel);
				// Recent movement is kept as a sum that decays by 0.9 each frame. Scaled by 200,
				// it becomes the release force.
				storedSpeed *= 0.9f;
				storedSpeed += joint.transform.position - oldPos;
				oldPos = joint.transform.position;
				yield return new WaitForEndOfFrame();
				touch = GetTouch(fingerId);
			}
		} else {
			while(state && Input.GetMouseButton(0))
			{
				var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				var newpos = ray.GetPoint(distance);
				deltaTravel *= 1f + ((newpos - joint.transform.position).magnitude * 0.0005f);
				joint.transform.position = Vector3.Lerp(joint.transform.position, newpos, 1f/deltaTravel);
				storedSpeed *= 0.9f;
				storedSpeed += joint.transform.position - oldPos;
				oldPos = joint.transform.position;
				yield return new WaitForEndOfFrame();
			}
		}

		if(joint.connectedBody)
		{
			joint.connectedBody.drag = oldDrag;
			joint.connectedBody.angularDrag = oldAngularDrag;
			joint.connectedBody = null;
			Destroy(joint.gameObject);
		}

		if(bod != null)
		{
			bod.AddForce(storedSpeed * 200);
		}

		// Once the flung body comes to rest, it is made kinematic and its Rigidbody2D removed, so
		// the next drag adds a fresh one.
		while(bod != null && !bod.IsSleeping())
		{
			yield return new WaitForEndOfFrame();
		}

		if(bod != null)
		{
			bod.isKinematic = true;
			Destroy(bod);
		}
	}

	Touch GetTouch(int id)
	{
		// Searches only the touches of the current frame.
		for(int i = 0; i < Input.touches.Length; i++)
		{
			if(Input.touches[i].fingerId == id)
			{
				return Input.touches[i];
			}
		}
		Touch absent = new Touch();
		absent.phase = TouchPhase.Canceled;
		return absent;
	}
}
