/*
 * A line marker stretched between two local positions: EndPos rotates it by the angle between the
 * points and scales its x by their distance. Update copies positions from assigned transforms each
 * frame, and a line longer than the limit sends SeverLine to its parent unless long lines or
 * simulation are on.
 */
using UnityEngine;

public class MarkerLine : MonoBehaviour {

    #region MEMBERS

    private const float MARKER_LAYER = -20.0f;

    [SerializeField]
    private float maxLineLength;

    private Transform startTransform;
    private Transform endTransform;

    public bool allowLongLine;

    public Vector3 startPos, endPos;

    private bool simulationActive;

    private Vector3 lastStartPos;
    #endregion

    #region LINEMETHODS

    public float MaxLineLength {
        get { return maxLineLength; }
    }

    /** Set the start position */
    public Vector3 StartPos {
        get { return startPos; }
        set
        {
            this.startPos = value;
            this.startPos.z = MARKER_LAYER;
            this.gameObject.transform.localPosition = this.startPos;
        }
    }

    /** Set the end position*/
	public Vector3 EndPos {

		get { return endPos; }
		set
		{   
            Vector3 newEnd = value;

			// Recomputes only when the end or start has moved in x or y since the last recompute;
			// a z change alone is ignored.
			if (newEnd.x != this.endPos.x || 
                newEnd.y != this.endPos.y ||
                startPos.x != lastStartPos.x ||
                startPos.y != lastStartPos.y)
			{
				this.endPos = newEnd;
				lastStartPos = startPos;
                // Example: start (0, 0) and end (1, 1) give 45 degrees and a length of about 1.41,
                // which becomes the x scale.
                float lookAtAng = Mathf.Atan2( endPos.y-startPos.y, endPos.x-startPos.x );
				lookAtAng *= Mathf.Rad2Deg;

				transform.localRotation = Quaternion.AngleAxis(lookAtAng, Vector3.forward);
				// End z is offset from the new value and start z copied to it, so z does not add
				// to the length.
				endPos.z = newEnd.z + MARKER_LAYER;
                startPos.z = endPos.z;
                float length = Vector3.Distance(startPos, endPos);
                transform.localScale = new Vector3(length, 1.0f, 1.0f);

                if (!simulationActive && length > MaxLineLength && !allowLongLine)
                {
                    // Sent again on every recompute while the line stays too long.
                    transform.parent.gameObject.SendMessage("SeverLine", this);
                    Debug.Log("SeverLine");
                }
			}
		}
	}

    public Transform StartTransform
    {
        get { return startTransform; }
        set { startTransform = value; }
    }

    /** Make the line visible */
	public void ShowMarker()
	{
		// Zero x scale keeps the line invisible until EndPos stretches it.
		transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
		gameObject.SetActive(true);
	}

    /** Hide the line*/
	public void HideMarker()
	{
		startTransform = null;
		endTransform = null;
        
        gameObject.SetActive(false);
	}
    #endregion


    #region METHODS

    void Start()
    {
        // Read once, so a later change to the simulation flag does not reach this line.
        simulationActive = GravityInGame.GamePlayVariables.SimulationActive;
    }

	/**
	 * If start and end transforms are set, 
	 * set the start and end position to transforms position.
	 */
	void Update()
	{
		if(startTransform != null)
		{
			StartPos = startTransform.localPosition;
		}
		if(endTransform != null)
		{
			EndPos = endTransform.localPosition;
		}
	}

	/** Set this lines start and end transforms */
    public void SetLineTransforms(Transform startTransform, Transform endTransform)
    {
        this.startTransform = startTransform;
        this.endTransform = endTransform;
    }

    public void DestroyMarker()
    {
        startTransform = null;
        endTransform = null;

        DestroyImmediate(gameObject);
    }
	#endregion


}
