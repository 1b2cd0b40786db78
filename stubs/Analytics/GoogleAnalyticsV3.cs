// Stands in for the Google Analytics (V3) Unity plugin component; the game only holds a reference to
// it and hands it to the analytics bridges, which send nothing.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour { }
