using UnityEngine;

public class GravityBombEffect : PausableObject
{
	[SerializeField]
	private float minScale;
	
	[SerializeField]
	private float maxScale;
	
	[SerializeField]
	private float growTime;
	
	[SerializeField]
	private float shrinkTime;
	
	[SerializeField]
	private float pauseTime;
	
	[SerializeField]
	private bool animateColor;
	
	[SerializeField]
	private float changeColorTime;

	[SerializeField]
	private Color[] colors;
	
	private bool rotated;
	
	private float rotation;
	
	private float scaleTimer;
	
	private float colorTimer;
	
	private int currentColor;
	
	private float parentRotation;
	
	private void Awake()
	{
		scaleTimer = 0.0f;
		// The first frame starts with y at maxScale.
		transform.localScale = new Vector3(minScale, maxScale, 1.0f);
		colorTimer = 0.0f;
		currentColor = 0;
		rotated = false;
		rotation = 0.0f;
	}
	
	// controls the grow and shrink
	private void Update ()
	{
		if (IsPaused)
		{
			return;
		}
		
		UdpateScale();
		UpdateColors();
	}
	
	// scale the thingy in Update
	public void UdpateScale()
	{
		scaleTimer += Time.deltaTime;
		
		// Each cycle holds for pauseTime, grows for growTime, shrinks for shrinkTime, then starts
		// over.
		if (scaleTimer <= pauseTime)
		{
			return;
		}
		if (scaleTimer <= pauseTime + growTime)
		{
			float partialGrow = scaleTimer - pauseTime;
			float progress = minScale + ((partialGrow / growTime) * (maxScale - minScale));
			
			SetScale(progress);
		}
		else if (scaleTimer <= pauseTime + growTime + shrinkTime)
		{
			float partialShrink = scaleTimer - (growTime + pauseTime);
			float progress = maxScale - ((partialShrink / shrinkTime) * (maxScale - minScale));
			
			SetScale(progress);
		}
		else
		{
			// The frame that wraps around keeps the last scale it set.
			scaleTimer = 0.0f;
		}
		
		if (rotated)
		{
			// Rotation is applied again every frame in case something else changes it.
			transform.eulerAngles = new Vector3(0, 0, rotation);
		}
	}
	
	public void UpdateColors()
	{
		if (animateColor)
		{
			// change color stuff
			colorTimer += Time.deltaTime;
			if (colorTimer >= changeColorTime)
			{
				// change color
				colorTimer = 0.0f;
				currentColor++;
				
				// Loops through the colours; an empty array throws on the line after this.
				if (currentColor >= colors.Length)
				{
					currentColor = 0;
				}
				SpriteRenderer spriteRend = GetComponent<SpriteRenderer>();
				if (spriteRend != null)
				{
					spriteRend.color = colors[currentColor];
				}
			}
			
		}
	}
	
	
	// show the bomb effect
	public void Show()
	{
		gameObject.SetActive(true);
		scaleTimer = 0.0f;
		transform.localScale = new Vector3(minScale, maxScale, 1.0f);
	}

	// better not use this, will look weird if the effect is suddenly gone	
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	// sets the scale of the bomb
	public void SetScale(float newScale)
	{
		if (rotated)
		{
			// A rotated double bomb only pulses along x; y stays at minScale.
			transform.localScale = new Vector3(newScale, minScale, 1.0f);
		}
		else
		{
			transform.localScale = new Vector3(newScale, newScale, 1.0f);
		}
	}
	
	// this will pretty much rotate the exact object
	// for use in rotating the double area bomb
	public void SetRotation(float degrees)
	{
		transform.rotation = Quaternion.AngleAxis (degrees, Vector3.forward);
		rotation = degrees;
		rotated = true;
	}
	
	// bomb appearance once attached to bomb or double area bomb object
	public void AttachTo(GameObject parentObj)
	{
		gameObject.transform.parent = parentObj.transform;
		Vector3 newPos = Vector3.zero;

		// This object is already at the same position as its parent, move it backward to show the original bomb
		newPos.z -= 1;
		transform.localPosition = newPos;
	}
}
