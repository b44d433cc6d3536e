/*
 * Slides the menu's fixed child sprites up 500 units into place on Show and back down on Hide,
 * with no pictures or physics. It uses the same timing as the floating sprites. Update blends each
 * sprite from its current position toward its target, weighted by the cubed seconds since
 * lastAwake, and finishes after one second.
 */
using UnityEngine;

public class MenuStaticObjects : MonoBehaviour {
	public static MenuStaticObjects instance;

	private SpriteRenderer[] rends = new SpriteRenderer[0];
	private Vector3[] startingPos = new Vector3[0];
	private RectTransform objectToFollow;

	private bool doneInit, doneEnd;
	private float lastAwake;

	void Start()
	{
		instance = this;

		rends = GetComponentsInChildren<SpriteRenderer>();
		startingPos = new Vector3[rends.Length];

		for(int i = 0; i < rends.Length; i++)
		{
			startingPos[i] = rends[i].transform.localPosition;
		}
	}
	
	public void Show()
	{
		TurnOn();
	}

	public void Hide()
	{
		StopAllCoroutines();

		doneInit = true;
		doneEnd = false;
		lastAwake = Time.time;

		// The sprites stay active through the one-second slide-out and are deactivated after two
		// seconds.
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
		// Calling TurnOff first cancels any TurnOff still pending from an earlier Hide, which
		// would otherwise deactivate the sprites mid-slide.
		TurnOff();

		doneInit = false;
		doneEnd = true;
		lastAwake = Time.time;

		for(int i = 0; i < rends.Length; i++)
		{
			rends[i].gameObject.SetActive(true);
			rends[i].transform.localPosition = startingPos[i] + (500 * Vector3.down);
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
			float lerpFactor = Mathf.Clamp01(Time.time - lastAwake);
			if(lerpFactor == 1)
			{
				doneInit = true;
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
			Vector3 newPos = new Vector3(objectToFollow.anchoredPosition.x, objectToFollow.anchoredPosition.y, transform.position.z);
			if(transform.position != newPos)
			{
				transform.position = newPos;
			}
		}
	}
}
