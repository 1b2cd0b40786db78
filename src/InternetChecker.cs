/*
 * Checks network access on demand and reports the result both to a one-shot callback and to
 * ConnectivityChanged subscribers. CheckInternet starts the checkForInternet coroutine. The
 * coroutine first publishes Checking. It then reports NoConnectivity at once when Unity says the
 * network is unreachable; otherwise it sends a web request and waits for it frame by frame. A
 * finished request without an error means Connected, while an error or a wait past the limit means
 * BadInternet. Pausing the application asks Unity to stop the coroutine by name.
 */
using System;
using System.Collections;
using UnityEngine;

public class InternetChecker : MonoBehaviour, IInternetChecker
          {
              /// <summary>
              /// Backing field for ConnectivityStatus. Only the coroutine writes it, and after each
              /// change it holds the status that was just sent to listeners.
              /// </summary>
              private InternetStatus connectionStatus;
              /// <summary>
              /// Raised with the new status each time the coroutine changes it, including the first
              /// Checking state.
              /// </summary>
              public event ConnectivityEventHandler ConnectivityChanged;
              
              string connectionMessage = string.Empty;
          
              public InternetStatus ConnectivityStatus
              {
                  get { return connectionStatus; }
                  private set { connectionStatus = value; }
              }
          
              private void Start()
              {
          
              }
          
              private void OnGUI()
              {
              }
          
              /// <summary>
              /// When the check finishes, callback gets the final status, never Checking, so a
              /// check needs a non-null callback.
              /// </summary>
              public void CheckInternet(Action<InternetStatus> callback)
              {
                  StopCoroutine(checkForInternet(null));
                  StartCoroutine(checkForInternet(callback));
             }
          
             void OnApplicationPause(bool pauseStatus)
             {
                 if(pauseStatus)
                 {
                     StopCoroutine("checkForInternet");
                 }
             }
          
             /// <summary>
             /// Raises ConnectivityChanged with the current status; when there are no subscribers
             /// the call does nothing.
             /// </summary>
             void notifyEvent()
             {
                 if(ConnectivityChanged != null)
                     ConnectivityChanged(ConnectivityStatus);
             }
          
             IEnumerator checkForInternet(Action<InternetStatus> callback)
             {
                 DebugEx.Print(Channel.InternetChecker, "Start Checking");
                 connectionMessage = "Start Checking...";
                 ConnectivityStatus = InternetStatus.Checking;
                 notifyEvent();
          
                 if(Application.internetReachability == NetworkReachability.NotReachable)
                 {
                     DebugEx.Print(Channel.InternetChecker, "No Connectivity");
                     connectionMessage = "No Connectivity";
                     ConnectivityStatus = InternetStatus.NoConnectivity;
                     // The callback runs before listeners are notified, here and in every later
                     // branch.
                     callback(InternetStatus.NoConnectivity);
                     notifyEvent();
                 }
                 else
                 {
                     float timeElapsed = 0.0f;
                     // Elapsed time grows by Time.deltaTime each frame, so the 20-second limit
                     // follows scaled game time.
                     float timeout = 20.0f;
                     DebugEx.Print(Channel.InternetChecker, "Start to test connection");
                     connectionMessage = "Start to test connection...";
                     WWW www = new WWW("http://www.google.com");
                     while(!www.isDone && timeElapsed < timeout)
                     {
                         timeElapsed += Time.deltaTime;
                         // Yielding 0 resumes the loop on the next frame, so the request is polled
                         // without blocking.
                         yield return 0;
                     }
          
                     // If isDone is false here, the loop ended because of the timeout.
                     if(www.isDone)
                     {
                         DebugEx.Print(Channel.InternetChecker, "WWW done");
                         // An error string means the request finished but failed, which is
                         // reported as BadInternet rather than NoConnectivity.
                         if(!string.IsNullOrEmpty(www.error))
                         {
                             DebugEx.Print(Channel.InternetChecker, "WWW error: " + www.error);
                             connectionMessage = "BadConnection";
                             ConnectivityStatus = InternetStatus.BadInternet;
                             callback(InternetStatus.BadInternet);
                             notifyEvent();
                         }
                         else
                         {
                             DebugEx.Print(Channel.InternetChecker, "Connected Yaay!");
                             connectionMessage = "Connected";
                             ConnectivityStatus = InternetStatus.Connected;
                             callback(InternetStatus.Connected);
                             notifyEvent();
                         }
                     }
                     else
                     {
                         // A timeout gets the same BadInternet status as a request error; only
                         // connectionMessage tells the two apart.
                         DebugEx.Print(Channel.InternetChecker, "WWW timeout");
                         connectionMessage = "Timeout";
                         ConnectivityStatus = InternetStatus.BadInternet;
                         callback(InternetStatus.BadInternet);
                         notifyEvent();
                     }
                 }
             }

             /// <summary>
             /// Signature for ConnectivityChanged handlers, which receive the status that was just
             /// set.
             /// </summary>
             public delegate void ConnectivityEventHandler(InternetStatus status);
         }
