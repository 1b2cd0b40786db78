/*
 * Floating text that, after Show, rises by yOffset over displayTime seconds, fades its mesh
 * renderers in the second half and then destroys itself; when isVFX is false it stays put. Awake
 * gathers child TextMeshes if none are assigned, and Start pushes the serialized text into them.
 */
using UnityEngine;

public class GravityTextEffect : MonoBehaviour 
{
	[SerializeField]
	private TextMesh[] textMeshes;
	[SerializeField]
	private string text;
	private float currentTime;
	private Vector3 start;
	private Vector3 end;
	private MeshRenderer[] meshRend;
	
	[SerializeField]
	private float yOffset = 0.8f;
	private float displayTime = 1.0f;
	
	public bool isVFX = true;
	private float fadeRatio = 0.5f;
	
	void Awake()
    {
		if(textMeshes == null ||
			textMeshes.Length == 0)
		{
        	textMeshes = gameObject.GetComponentsInChildren<TextMesh>();
		}
    }

    // Use this for initialization 
    void Start () 
	{
        Text = text;
		meshRend = GetComponentsInChildren<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!isVFX) return;
		
		currentTime += Time.deltaTime;
		
		if(currentTime >= displayTime)
		{
			gameObject.SetActive(false);
			DestroyImmediate(gameObject);
		}
		else
		{
			float ratio =  currentTime / displayTime;
			
			transform.position = Vector3.Lerp(start, end, ratio);
			// Past half the time, the fade argument climbs from 0 to 1; at ratio 0.75 it is 0.5
			// and that frame removes 0.05 alpha, so the total fade depends on the number of
			// frames.
			if(ratio > fadeRatio)
				FadeOutText((ratio - fadeRatio) / fadeRatio);
		}
	}
	
	public string Text 
    {
    	get { return text; }
        set
        {
            text = value;
            for (int i = 0; i < textMeshes.Length; i++)
            {
                textMeshes[i].text = text;
                textMeshes[i].renderer.sortingOrder = 10;
            }
        }
    }
	
	public void Show(string message, float delay, Vector3 startpos)
    {
        Text = message;
        displayTime = delay;
        currentTime = 0.0f;
        Vector3 modifiedpos = startpos;
        // Both ends of the rise keep this 10-unit shift along negative z.
        modifiedpos.z -= 10;
        transform.position = modifiedpos;
        
        start = modifiedpos;
        end = start;
        end.y += yOffset;
		gameObject.SetActive(true);
    }
	
	void FadeOutText(float time)
	{
		foreach(MeshRenderer renderer in meshRend)
		{
			// renderer.material returns this renderer's own material instance, so only this text's
			// alpha changes.
			Color clr = renderer.material.color;
			clr.a -= time/10;
			if(clr.a <= 0.0f) clr.a = 0.0f;
			Color newClr = new Color(clr.r,clr.g,clr.b,clr.a);
			renderer.material.color = newClr;	
		}
	}
}
