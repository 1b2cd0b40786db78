using UnityEngine;

// This is a temporary cam utils which mainly features several camera
// utility such as mouse input. All of these condition should depends on 
// orthographic value. However, this is still not robust enough... so...
// Improving anyone ?
public static class CamUtils 
{
	
	// Basic resolution of device width 
	private const float BASE_WIDTH = 768f;
	
	// Basic resolution of device height
	private const float BASE_HEIGHT = 1024f;
	
	// The current camera based conditions and converter
	[SerializeField]
	static Camera camera;
	
	[SerializeField]
	static float screenHeight = 1024f;
	
	[SerializeField]
	static float rootScale = 1f;
	
	[SerializeField]
	static float screenScale = 1f;
	
	public static float ScreenHeight
	{
		get
		{
			return screenHeight;
		}
	}
	
	public static float RootScale
	{
		get
		{
			return rootScale;
		}
	}
	
	static float origOrthoSize = 1f;
	static Vector2 screenOffsets = Vector2.zero;
	
	// The highest Y position where the camera looks at
	static float topYposition = 4f;
	
	public static void Setup()
	{
		Input.multiTouchEnabled = false;
		
		GameObject camObj;
		if (Application.loadedLevelName == "LevelWorldMap")
		{
			camObj = GameObject.FindGameObjectWithTag("WorldMapCamera");
		}
		else
		{
			camObj = GameObject.Find( "CameraMain" );
		}
		
		if( camObj != null )
		{
			camera = camObj.GetComponent<Camera>();
		}
		if( camera != null )
			origOrthoSize = camera.orthographicSize;
		screenHeight = Screen.height;
		// Derived from the screen aspect alone: 1080x1920 gives
		// 0.75/0.5625 = 1.333.
		rootScale = 0.75f / ( (float)Screen.width / (float)Screen.height );
		// Maps screen pixels onto the 768-wide base, and the offsets centre the 768x1024 area. For
		// 1080x1920: scale 0.711, y offset (1365.3-1024)/2 = 170.7.
		screenScale = BASE_WIDTH / Screen.width;
		screenOffsets = new Vector2( (Screen.width * screenScale - BASE_WIDTH )/2 , (Screen.height * screenScale - BASE_HEIGHT )/2  );
	
		if (camera != null)	// get the highest visible position
		{
			// This is 80% of the half view height above the centre: y 0 with size 5 gives 4.
			topYposition = camera.transform.position.y + camera.orthographicSize*0.8f;	
		}
	}
	
	public static Vector3 MousePosInWorld()
	{
		if( camera != null)
		{
			Vector3 mousepos = Input.mousePosition;
			// Dividing by half the base height makes units match the orthographic size, and x
			// subtracts half the base width (384). The result is relative to the camera centre and
			// uses the size read at Setup.
			float half = 512;
			mousepos.y = (mousepos.y*screenScale - screenOffsets.y - half ) / half;
			mousepos.x = (mousepos.x*screenScale - screenOffsets.x - half*0.75f ) / half;
			mousepos.z = 0;
			return mousepos * origOrthoSize;
		}
		Debug.Log("Cannot find gameroot camera");
		return Vector3.zero;
	}
	
	public static bool CheckMouseInScreen()
	{
		Vector3 mousepos = Input.mousePosition;
		
		return (mousepos.x >= 0 && mousepos.x <= Screen.width && mousepos.y >= 0 && mousepos.y <= Screen.height);
	}
	
	
	
	
	public static Vector3 NguiToScreenPosition(GameObject nguiObj)
	{
		Vector3 screenPos = Vector3.zero;
		if (nguiObj != null)
		{
			Vector3 nguiPos = nguiObj.transform.position;
			UIRoot root = ViewHandler.Instance.gameObject.GetComponent<UIRoot>();
			if (root != null)
			{
				UICamera nguiCam = root.GetComponentInChildren<UICamera>();
				Vector3 vpoint = nguiCam.camera.WorldToViewportPoint(nguiPos);
				Vector3 s = nguiCam.camera.ViewportToScreenPoint(vpoint);
				screenPos = new Vector3(s.x, s.y, 0);
			}
		}
		
		return screenPos;
	}
	
	public static Vector3 WorldToNguiPosition(Vector3 position)
	{
		Vector3 nguiPos = Vector3.zero;
		UIRoot root = ViewHandler.Instance.gameObject.GetComponent<UIRoot>();
		if (root != null)
		{
			UICamera nguiCam = root.GetComponentInChildren<UICamera>();
			// Projects through the game camera to the screen, then back through the NGUI camera; z
			// is dropped.
			Vector3 s = camera.WorldToScreenPoint(position);
			Vector3 back = nguiCam.camera.ScreenToWorldPoint(s);
			nguiPos = new Vector3(back.x, back.y, 0);
		}
		
		return nguiPos;
	}
	
	public static Vector3 ScreenPostionToWorld(Vector3 position)
	{
		if (camera != null)
		{
			return camera.ScreenToWorldPoint(position);
		}
		
		return Vector3.zero;
	}
	
	public static float TopPositionY
	{
		get
		{
			return topYposition;
		}
	}
}
