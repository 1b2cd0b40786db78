/*
 * Holds one chapter's button layout for LevelNodeCreator: positions indexed from 0 within the
 * chapter, a gate position and whether a gate exists. GetPosition returns the zero vector for any
 * index outside the array. AcquirePositions can fill the layout from the child transforms of a
 * reference parent.
 */
using UnityEngine;

public class LevelNodePositionData : MonoBehaviour 
{
	[SerializeField] private int chapter;
	[SerializeField] private Vector3[] positions;
	[SerializeField] private GameObject refLevelNodeParent;
	[SerializeField] private Vector3 gatePosition = Vector3.zero;
	[SerializeField] private bool hasGate = true;

	public int Chapter
	{
		get { return chapter;}
	}

	public Vector3 GetPosition(int index)
	{
		Vector3 pos = Vector3.zero;

		if (index >= 0 && index < positions.Length)
		{
			pos = positions[index];
		}

		return pos;
	}

	public Vector3 GatePosition
	{
		get { return gatePosition;}
	}

	public bool HasGate
	{
		get { return hasGate;}
	}

	void Update () 
	{
	}

	void AcquirePositions()
	{
		if (refLevelNodeParent != null)
		{
			int childCount = refLevelNodeParent.transform.childCount;
			Vector3 scale = refLevelNodeParent.transform.localScale;
			Vector3 parentPosition = refLevelNodeParent.transform.localPosition;
			for (int i = 0; i < childCount; i++)
			{
				// A child whose name contains "gate" in any case sets the gate position; other
				// children fill positions by child index, so a gate's index slot is left
				// unchanged, and the scan stops at the first non-gate child past the array's end.
				if (refLevelNodeParent.transform.GetChild(i).name.ToLower().Contains("gate"))
				{
					Vector3 tempPos = refLevelNodeParent.transform.GetChild(i).localPosition;
					// Only x and y are scaled before the parent position is added: child (2,3,1),
					// scale (10,10,1) and parent (5,0,0) give (25,30,1).
					tempPos.x *= scale.x;
					tempPos.y *= scale.y;

					gatePosition = tempPos + parentPosition;
				}
				else if (i < positions.Length)
				{
					Vector3 tempPos = refLevelNodeParent.transform.GetChild(i).localPosition;
					tempPos.x *= scale.x;
					tempPos.y *= scale.y;

					positions[i] = tempPos + parentPosition;
				}
				else
				{
					break;
				}
			}
		}
	}
}
