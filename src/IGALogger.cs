/// <summary>
/// Declares a general log call, plus calls for a URL request's start, success and failure.
/// </summary>
interface IGALogger

{
 void log(string data);
 void logStartRequest(string url);
 void logSuccessfulRequest(string url);
 void logFailedRequest(string url, string error);
}
