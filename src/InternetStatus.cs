/// <summary>
/// Result of a connectivity check.
/// </summary>
public enum InternetStatus
{
	Checking,
	Connected,
	BadInternet,
	NoConnectivity
}
