/// <summary>
/// What every connectivity checker tells: the last status it found.
/// </summary>
public interface IInternetChecker
{
	InternetStatus ConnectivityStatus { get; }
}
