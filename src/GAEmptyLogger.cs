/// <summary>
/// Implements the logger interface with every method left empty, so any logging call made through
/// it does nothing.
/// </summary>
public class GAEmptyLogger : IGALogger
{
    public GAEmptyLogger()
	{
	}

    public void log(string data)
    {
    }

    public void logStartRequest(string url)
    {
    }

    public void logSuccessfulRequest(string url)
    {
    }

    public void logFailedRequest(string url, string error)
    {
    }
}
