using UnityEngine;

/// <summary>
/// Holds no fields or logic; its Start and Update bodies are empty.
/// </summary>
public class ResultsScoreRating : MonoBehaviour 
{
    #region public variables

    #endregion

    #region private variables

    #endregion

    #region private/other methods

    // Use this for initialization
    void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    #endregion

    #region event handling

    #endregion

    #region public methods

    #endregion


}
