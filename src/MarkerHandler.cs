/*
 * Draws the path the player builds while touching elements: each added point clones a circle
 * marker onto the target, and from the second point on a line between the last two circles, while
 * a separate held line runs from the newest circle to the pointer. Removing a point destroys the
 * newest circle and line and re-anchors the held line to the circle before it. Both lists keep
 * insertion order, so their last entries are the path's current end. The bomb marker gets the
 * touched elements on every add and remove.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarkerHandler : MonoBehaviour
{
    [SerializeField] private GameObject refCircleMarker;
    [SerializeField] private GameObject refLineMarker;

    [SerializeField] private MarkerLine heldLine;
    [SerializeField] private MarkerBomb bombMarker;

    private List<MarkerCircle> circlesList;
    private List<MarkerLine> linesList;

    #region BASICMETHODS

    private void Awake()
    {
        circlesList = new List<MarkerCircle>();
        linesList = new List<MarkerLine>();

        // Falls back to children named circlemarker and linemarker; without an assigned held line,
        // the reference line object itself becomes it.
        if (refCircleMarker == null)
		{
            refCircleMarker = transform.FindChild("circlemarker").gameObject;
		}

        if(refLineMarker == null)
		{
            refLineMarker = transform.FindChild("linemarker").gameObject;
		}

        if(heldLine == null && refLineMarker != null)
		{
            heldLine = refLineMarker.GetComponent<MarkerLine>();
		}

        heldLine.name = "heldLine";
		// The held line can never trigger a sever for length.
		heldLine.allowLongLine = true;

		MarkerCircle cComp = (MarkerCircle)refCircleMarker.GetComponent<MarkerCircle>();
		if(cComp !=null)
		{
			cComp.SetupMarker();
		}
    }
	#endregion

	/*
	 * Clear all the circles and lines and reset the held line.
	 */
	public void Reset()
	{
		ClearCircles();
		ClearLines();
		heldLine.HideMarker();
        bombMarker.Reset();
	}

    #region POINTSMETHODS

    /**
    Clear the list of circles
    */
    void ClearCircles()
    {
		// Removing from the end keeps the remaining indices valid while markers are destroyed.
		int lastIndex = circlesList.Count-1;
		for(int i=lastIndex; i>=0; i--)
		{
			MarkerCircle ccomp = circlesList[i];
			circlesList.RemoveAt(i);
			if(ccomp != null)
			{
				ccomp.DestroyMarker();
				ccomp = null;
			}
		}
        circlesList.Clear();
    }

	/*
	 * Clear all the lines.
	 */
    void ClearLines()
    {
		int lastIndex = linesList.Count-1;
		for(int i=lastIndex; i>=0; i--)
		{
			MarkerLine lComp = linesList[i];
			linesList.RemoveAt(i);
			lComp.DestroyMarker();
			lComp = null;
		}
        linesList.Clear();
    }

	/*
	 * Add a point at the position of the target.
	 */
	public void AddPoint(GameObject target, List<GravityTouchElement> touchedElements)
	{		
		// The target's position is read before the circle is added, and the held line starts from
		// it.
		Vector3 heldPos = target.transform.localPosition;
        bool first = circlesList.Count == 0;
		AddCircle(target);
		if(circlesList.Count > 1)
		{
			AddLine();
		}
        if (circlesList.Count > 0)
		{
            heldLine.StartTransform = circlesList[circlesList.Count - 1].transform.parent;
		}
		heldLine.StartPos = heldPos;
		UpdateHeldLine();
        bool tutActive = LandaRen.TutorialHandler.Instance.IsTutorialActive();

        bombMarker.ShowMarker(touchedElements, tutActive);
	}

	/*
	 * Add a circle at the position of the tile.
	 */
	void AddCircle(GameObject target)
	{
		GameObject point = Instantiate(refCircleMarker) as GameObject;

		Vector3 origScale  = point.transform.localScale;

		MarkerCircle circle = point.GetComponent<MarkerCircle>();
		circle.transform.parent = target.transform;
		circle.transform.localScale = origScale;
		// Local to the target, so the circle sits centred on it at z -5.
		circle.Position = new Vector3(0, 0, -5);
		circle.name = "circlemarker_"+(circlesList.Count);
		circlesList.Add(circle);
		circle.ShowMarker();
	}

	/*
	 * Add a line between the two last circles.
	 */
	void AddLine()
	{
		MarkerCircle startP =circlesList[circlesList.Count-2];
		MarkerCircle endP = circlesList[circlesList.Count-1];

		GameObject line = Instantiate(refLineMarker) as GameObject;
		MarkerLine lComp = line.GetComponent<MarkerLine>();
		// The line is parented beside the reference circle, not to a tile; SetLineTransforms then
		// lets its Update follow both tiles' local positions.
		lComp.transform.parent = refCircleMarker.transform.parent;
		lComp.StartPos = startP.Position; 
		lComp.EndPos = endP.Position; 
		lComp.SetLineTransforms(startP.gameObject.transform.parent, endP.gameObject.transform.parent);
		lComp.name = "linemarker_"+linesList.Count;
		// Lines between circles may exceed the length limit only while the tile handler reports
		// unlimited connect.
		lComp.allowLongLine = GamePlayManager.Instance.GetTileHandler().IsUnliConnectActive();
		linesList.Add(lComp);
		lComp.ShowMarker();
	}

	/*
	 * Removes the last circle and line.
	 */
	public void RemoveLastMarker(List<GravityTouchElement> touchedElements) 
	{
		// The first circle is never removed here: with one circle and no lines, only the held line
		// is re-anchored and the bomb marker updated.
		if(circlesList.Count>1)
		{
			MarkerCircle lastCircle =circlesList[circlesList.Count-1];
			circlesList.RemoveAt(circlesList.Count-1);
			lastCircle.DestroyMarker();
			lastCircle=null;
		}
		if(linesList.Count>0)
		{
			MarkerLine line = linesList[linesList.Count-1];
			linesList.RemoveAt(linesList.Count-1);
			line.DestroyMarker();
			line=null;
		}

		if(circlesList.Count>0)
		{
			MarkerCircle startPos = circlesList[circlesList.Count-1];
			heldLine.StartTransform = startPos.transform.parent;
			heldLine.StartPos = startPos.transform.parent.localPosition;
			// Collapses the held line onto its new start before UpdateHeldLine stretches it to the
			// pointer.
			heldLine.EndPos = heldLine.StartPos;
			UpdateHeldLine();
		}
		else
		{
			heldLine.StartTransform = null;
            heldLine.HideMarker();
		}
        bombMarker.HideLastMarker(touchedElements);
	}

	/*
	 * Update the line to the mouse position.
	 */
	public void UpdateHeldLine()
	{
		Vector3 mousePosInWorld = CamUtils.MousePosInWorld();
		UpdateHeldLine(mousePosInWorld);       
	}

	/*
	 * Update the line to the position of the target.
	 */
	public void UpdateHeldLine(Vector3 position)
	{
		heldLine.EndPos = position;
	}
    #endregion

	/// <summary>
	/// MarkerLine sends this when a line grows too long; only lines other than the held line cancel
	/// the touch.
	/// </summary>
	public void SeverLine(MarkerLine focusLine)
	{
		if(focusLine != null)
		{
			if(focusLine != heldLine)
			{
				GamePlayManager.Instance.TouchCancelled();
			}
		}
	}

	public MarkerLine GetHeldLine()
	{
		return heldLine;
	}
}
