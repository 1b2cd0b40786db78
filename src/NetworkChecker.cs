using System;
using System.Collections;
using UnityEngine;
/// <summary>
/// Singleton component that reports device reachability and probes real connectivity with a timed
/// web request.
/// </summary>
public class NetworkChecker : MonoBehaviour, IInternetChecker
{

  private static NetworkChecker sharedInstance = null;
    public static NetworkChecker Instance
    {
        get
        {
            // Lazily creates a host object when none exists; Awake also overwrites the shared
            // reference, so the most recently awakened instance wins.
            if (sharedInstance == null)
            {
                GameObject go = new GameObject();
                NetworkChecker netChecker = go.AddComponent<NetworkChecker>();

                sharedInstance = netChecker;
            }

            return sharedInstance;
        }
    }


    // Private Data-Member
    private InternetStatus connectionStatus;
    private float timeout = 10f;

    public InternetStatus ConnectivityStatus
    {
        get {
            return connectionStatus;
        }
        private set {
            this.connectionStatus = value;
        }
    }


    // Private Member-Functions	
	void Awake(){
        // Registers this instance so a scene-placed checker is used instead of creating another
        // one.
        sharedInstance = this;
    }

    void OnDestroy()
    {
        // Clearing here lets the Instance getter build a fresh checker after this one is
        // destroyed.
        sharedInstance = null;
    }

    /// <summary>
    /// Determines if internet is reachable from mobile device end. But not can't confirm internet conection (Wifi or GPRS) is acutally working or not
    /// He it done his best to predict connection only from mobile phone end network.
    /// For those Wifi connection which are not able to connect to internet but shows connected to wifi network those connection it
    /// will return True. It can't detect those wifi connection. So, for that scenario wee have to check internet connection on server
    /// </summary>
    /// <returns>True if network connection found which is not quarrantee internet connection found. 
    /// and False if network connection itself not found</returns>
    public bool IsInternetReachable()
    {
        // Only tells whether a network route exists, not whether the internet actually answers;
        // use CheckConnectivity for that.
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                return false;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return true;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;
            default:
                return false;
        }
    }

    // Public Member-Functions	
    public void CheckConnectivity(Action<InternetStatus> callback)
    {
        StartCoroutine(CheckForConnectivity(callback));
    }
    
    /// <summary>
    /// Reports exactly once through the callback: NoConnectivity, BadInternet (error or timeout),
    /// or Connected.
    /// </summary>
    IEnumerator CheckForConnectivity(Action<InternetStatus> callback)
    {
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            callback(InternetStatus.NoConnectivity);
            yield break;
        }

        float timeoutTimer = 0f;

        // A real request is needed because a captive or dead Wi-Fi still reports as reachable.
        WWW www = new WWW("http://www.google.com");

        // Timeout is measured in scaled frame time, so with Time.timeScale at zero the loop only
        // ends when the request finishes.
        while (!www.isDone && timeoutTimer < timeout)
        {
            timeoutTimer += Time.deltaTime;
            yield return null;
        }

        if (www.isDone)
        {
            // A finished request with an error is treated the same as a timeout: reachable but
            // unusable.
            if (!string.IsNullOrEmpty(www.error))
            {
                callback(InternetStatus.BadInternet);
                Debug.Log("Connectivity: Bad Connection...");
            }
            else
            {
                callback(InternetStatus.Connected);
                Debug.Log("Connectivity: Connected...");
            }
        }
        else
        {
            callback(InternetStatus.BadInternet);
            Debug.Log("Connectivity: Connection Timeout...");
        }
    }


    
}
