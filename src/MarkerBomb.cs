/*
 * Shows a bomb marker on the last element of a touch chain when the chain is long enough for a
 * bomb. ShowMarker picks the bomb type from the chain length and the level, sets the sprite and
 * places the marker on the last element. Update then keeps it on that element and hides it once
 * the last two elements leave connection range. HideLastMarker re-evaluates the chain without its
 * last element.
 */
using UnityEngine;
using System.Collections.Generic;
using GravityInGame;

public class MarkerBomb : MonoBehaviour
{
    [SerializeField]
    private Sprite[] bombSprites;
    [SerializeField]
    private Sprite verticalBombSprite;

    /// <summary>
    /// The last two touched elements; Update follows and checks them only while both are set.
    /// </summary>
    private GameObject prevObject, targetObject;

    private Sprite sprite;

    private float maxDist = 1f;

    void Awake () 
	{
		
	}
	
	void Start () 
	{
		
	}
	
	void Update () 
	{
	    if (targetObject != null && prevObject != null)
	    {
            transform.position = targetObject.transform.position;
            // maxDist is taken from CubeConnectionDistance in ShowMarker; when DistanceCheck2D
            // reports the pair out of range, the marker is reset and hidden.
            if (!GravityUtils.DistanceCheck2D(targetObject, prevObject, maxDist))
	        {
                Reset();
	        }
	    }
    }

    public void Reset()
    {
        targetObject = null;
        prevObject = null;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        Reset();
    }

    private int GetBombTypeAllowed(int elemCount)
    {
        int len = bombSprites.Length;
        // Bomb indexes are tried in this order. The first index that exists in bombSprites and
        // whose cube-count and level requirements are met is returned, so a chain meeting the
        // requirements of both 4 and 1 yields 4. The method returns -1 if none qualify.
        int[] indList = {2,4,1,0};
        for (int i = 0; i < indList.Length; i++)
        {
            int index = indList[i];
            if (index < len)
            {
                if (elemCount >= GamePlayVariables.BombCubeRequirements[index] &&
                    GamePlayVariables.Level >= GamePlayVariables.BombLevelRequirements[index])
                {
                    return index;
                }
            }
        }
        return -1;
    }

    public void ShowMarker(List<GravityTouchElement> touchedElements, bool withTutorials = false)
    {
        int count = touchedElements.Count;
        // At least two elements are needed, because the last two set the position and orientation.
        if (count < GamePlayVariables.BombMinCubeRequirement || count < 2)
        {
            if(IsActive())
            {
                Reset();
            }
            return;
        }

        int spriteIndex = GetBombTypeAllowed(count);
        if (spriteIndex < 0)
        {
            if(IsActive())
            {
                Reset();
            }
            return;
        }
        
        gameObject.SetActive(true);
        
        maxDist = GamePlayVariables.CubeConnectionDistance;

        prevObject = touchedElements[touchedElements.Count - 2].gameObject;
        targetObject = touchedElements[touchedElements.Count - 1].gameObject;
        
        SpriteRenderer r = gameObject.GetComponentInChildren<SpriteRenderer>();
        if (r != null)
        {
            // Index 1 uses the vertical sprite when the last step is more vertical than
            // horizontal; from (0,0) to (0.2,1), yDif 1 exceeds xDif 0.2.
            if (spriteIndex == 1)
            {
                float xDif = Mathf.Abs(prevObject.transform.position.x - targetObject.transform.position.x);
                float yDif = Mathf.Abs(prevObject.transform.position.y - targetObject.transform.position.y);
                if (yDif > xDif)
                {
                    r.sprite = verticalBombSprite;
                }
                else
                {
                    r.sprite = bombSprites[spriteIndex];
                }
            }
            else
            {
                r.sprite = bombSprites[spriteIndex];
            }
        }
        transform.position = targetObject.transform.position;
        SetForTutorial(withTutorials);
    }

    public void HideLastMarker(List<GravityTouchElement> touchedElements)
    {
        Reset();
        // Copies the list so the caller's chain keeps its last element.
        List<GravityTouchElement> tempElements = new List<GravityTouchElement>(touchedElements);
        tempElements.RemoveAt(tempElements.Count - 1);
        ShowMarker(tempElements, false);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    public void SetForTutorial(bool withTutorial)
    {
        // The default is scale 0.75 at local height 0.6, and tutorials use scale 1 at 1.1. Values
        // are written only when they differ, and the scale check looks at x alone.
        float scale = 0.75f;
        float posY = 0.6f;
        if (withTutorial)
        {
            scale = 1f;
            posY = 1.1f;
        }

        SpriteRenderer sprite = GetComponentInChildren<SpriteRenderer>();
        if (sprite != null)
        {
            Vector3 scaleVec = sprite.transform.localScale;
            if (scaleVec.x != scale)
            {
                scaleVec = new Vector3(scale, scale, 1f);
                sprite.transform.localScale = scaleVec;
            }
            Vector3 posPos = sprite.transform.localPosition;
            if (posPos.y != posY)
            {
                posPos = new Vector3(posPos.x, posY, posPos.z);
                sprite.transform.localPosition = posPos;
            }
        }
    }
}
