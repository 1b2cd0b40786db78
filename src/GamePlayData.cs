/*
 * Keeps named integer counters for the current level and can write them as text into a child
 * UILabel. Writers call SetData or AddToData, and both set a dirty flag. SyncDataLabel rebuilds
 * the text only while that flag is set, then clears it. ShowData and HideData switch the label on
 * or off, and ResetData empties every counter.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePlayData : MonoBehaviour
{
    // Members
    
    private const string METRICS_TITLE = "GRAVITY CUBES METRICS ";
    
    /// <summary>
    /// Counter store keyed by metric name. A key that has never been written is not an error:
    /// GetData returns the caller's default for it.
    /// </summary>
    private Dictionary<string, int> intData;

    private UILabel dataLabel;
    
    private bool showData;
    
    /// <summary>
    /// Dirty flag, so the label text is not rebuilt when no counter has changed since the last
    /// sync.
    /// </summary>
    private bool changesMade;

    private bool showQuestData;

    private string dataText = string.Empty;
    
    private string questDataText = string.Empty;
    
    
    // Properties - Unity Interface
	
	// Use this for initialization
	void Awake ()
	{
		intData = new Dictionary<string, int>();
        dataLabel = transform.GetComponentInChildren<UILabel>();
		showData = false;
        changesMade = false;
        dataText = string.Empty;
	    // Read once in Awake; nothing in this class refreshes it later.
	    questDataText = GameTotalMetrics.GetMetricsText();
	    showQuestData = false;

        // The label is optional; every access to it is guarded, so the counters still work without
        // one.
        if (dataLabel != null)
        {
            dataLabel.gameObject.SetActive(showData);
        }
	}
	
	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}
	
	
	// Methods
	
	public void ShowData()
    {
        showData = true;

        if (dataLabel != null)
        {
            dataLabel.gameObject.SetActive(showData);
        }
    }
    
    
    public void HideData()
    {
        showData = false;

        if (dataLabel != null)
        {
            dataLabel.gameObject.SetActive(showData);
        }
    }
    
	
	private void SyncDataLabel()
    {
	    if (changesMade)
	    {
		    // Builds one line per key in dictionary order, under the title. For example, Score 40
		    // gives "Score : 40".
		    string allData = METRICS_TITLE + " \n";
	        
		    foreach (string key in intData.Keys)
		    {
			    allData += key + " : " + intData[key] + "\n";
		    }

		    if (dataLabel != null)
		    {
			    dataLabel.text = allData;
		    }

		    dataText = allData;
		    
		    
		    changesMade = false;
	    }
   	}
	
	
	public void SetData(string name, int dataValue)
	{
		if (intData.ContainsKey(name))
		{
			intData[name] = dataValue;
		}
		else
		{
			intData.Add(name, dataValue);
	    }
		
		changesMade = true;
    }
	
	
	public void AddToData(string name, int dataValue)
	{
		if (intData.ContainsKey(name))
		{
		 	// A missing key starts at dataValue instead of zero plus dataValue. Either way, two
		 	// calls of AddToData("X", 2) leave X at 4.
		 	intData[name] = intData[name] + dataValue;
	    }
		else
		{
			intData.Add(name, dataValue);
	    }
 		
		changesMade = true;
    }
	
	
	
	
	
	
	
	public int GetData(string name)
	{
		return GetData(name, 0);
	}
	
	
	public int GetData(string name, int defaultvalue)
	{
		if (intData.ContainsKey(name))
		{
			return intData[name];
		}
		else
		{
			return defaultvalue;
	    }
	}
	
    /// <summary>
    /// Clears all counters and the label text. The dirty flag is cleared as well, since there is
    /// nothing left to show.
    /// </summary>
    public void ResetData()
    {
        intData.Clear();
        
        if (dataLabel != null)
        {
            dataLabel.text = string.Empty;
            
            dataLabel.gameObject.SetActive(showData);
        }

        showData = false;
        
        changesMade = false;
    }
}
