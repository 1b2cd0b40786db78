// Stands in for the Facebook SDK (6.x) calls the game makes: nobody is signed in here, so every Graph
// API call answers, on a later frame, with an error result.
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}
}

public static class FB
{
	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null)
	{
		if (callback != null)
			SdkRunner.Later(() => callback(new FBResult(string.Empty, "Facebook: not logged in")));
	}
}

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
}
