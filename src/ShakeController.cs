/*
 * Test shaker for child GravityShakeElements, fired by the space key. The elements are sorted from
 * highest to lowest. Each gets a force whose upward part grows the lower the element sits, with a
 * random sideways direction. Each also gets a counter that rises by 2 per element: 2, 4, 6 and so
 * on.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShakeController : MonoBehaviour 
{
	[SerializeField]
	Vector2 forceMin;
	[SerializeField]
	Vector2 forceMax;
	
	List<GravityShakeElement> shakeElements;
	
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{
		    StartShake();
		}	
	}

	public void StartShake()
	{
		shakeElements = GetShakeElements();

		if(shakeElements == null || shakeElements.Count <= 0)
		{
			return;
        }
		
		// After the descending sort, index 0 is the highest element and the last index is the
		// lowest.
		float highest = shakeElements[0].transform.position.y;
		float lowest  = shakeElements[shakeElements.Count-1].transform.position.y;

		int counter = 2;

		for(int i = 0; i < shakeElements.Count; i++)
		{
			Vector2 pos = shakeElements[i].transform.position;

			Vector2 force = GetRandomForce(pos,highest,lowest);

			GravityShakeElement shake = shakeElements[i];
			shake.StartShake(counter,force);

			counter+= 2;
		}
	}
	
	Vector2 GetRandomForce(Vector2 elemPos,float highest, float lowest)
	{
		// The highest element maps to 1 and the lowest to 0. With highest 4 and lowest -2, an
		// element at 1 gets 0.5, so its y force sits halfway between forceMin.y and forceMax.y.
		float posRatio = (elemPos.y - lowest) / (highest - lowest);

		float forceRatio = Mathf.Clamp(1.0f - posRatio,0f,1f);
		
		float x = Random.Range(forceMin.x,forceMax.x);

		// The integer range covers 1 to 98; an even pick gives a positive x.
		bool negative = Random.Range(1,99) % 2 == 0;
		int neg = (negative==true)? 1 : -1;
		x = x * neg;

		float y = 0;

		float max = forceMax.y;
		float min = forceMin.y;

		//larger than bounds 
		if(elemPos.y > 1.0f)
		{
			max = Mathf.Lerp(forceMin.y,forceMax.y,Mathf.Abs(1f - posRatio));
		}
		//negative
		if(elemPos.y < -1.0f)
		{
			min = Mathf.Lerp(forceMin.y,forceMax.y,0.8f);
		}
		else if(elemPos.y < 0.0f)
		{
			min = Mathf.Lerp(forceMin.y,forceMax.y,0.5f);
		}

		y = Mathf.Lerp(forceMin.y,forceMax.y,forceRatio);   

		return new Vector2(x,y);
	}
	
	public List<GravityShakeElement> GetShakeElements()
	{
		GravityShakeElement[] elements = GetComponentsInChildren<GravityShakeElement>();
		List<GravityShakeElement> shakeables =  new List<GravityShakeElement>(elements);

		// For each i, this swaps with any j below it, which leaves the list in descending y order.
		// For example, heights [1, 3, 2] become [3, 2, 1]. It takes quadratic time in the element
		// count.
		for(int i = 0; i < shakeables.Count; i++)
		{
		  	for(int j = 0; j < shakeables.Count; j++)
		  	{
				if(i == j) continue;
			
				GravityShakeElement current = shakeables[i];
				GravityShakeElement other = shakeables[j];
			
				if(current.transform.position.y > other.transform.position.y)
				{
					shakeables[i] = other;
					shakeables[j] = current;
				}
			}
		}
		
		return shakeables;
	}
}
