using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
	
// <summary>
// Class used to request an xml doc by URL and be able to access the XML doc later being fed into a parser
// </summary>
public class XmlRequest
{
    private XmlDocument _xml = null;
    private int _failsafe = 0;
    private Hashtable _postData;
    private string _url;

    /// <summary>
    /// The constructor sends the request and blocks until the reply is read.
    /// </summary>
    public XmlRequest(string url, Hashtable postData)
    {
        _url = url;
        _postData = postData;
        Load();
    }

    /// <summary>
    /// Attempt to load the XML given a URL
    /// </summary>
    public void Load()
    {
        WebRequest request = WebRequest.Create(_url);
        // If postData is null, nothing is sent and data stays null.
        if (_postData != null)
        {
            request.Method = "POST";
			
            //POST the data.
            string postBody = EncodePostData(_postData);
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(postBody); 
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = byteArray.Length;
            Stream dataStream = request.GetRequestStream();
            dataStream.Write(byteArray, 0, byteArray.Length);
            dataStream.Close();
            //retrieve the response headers 
            WebResponse response = request.GetResponse();
            //open the stream using a StreamReader for easy access.
            dataStream = response.GetResponseStream();
            var postreqreader = new StreamReader(dataStream);
            string responseFromServer = postreqreader.ReadToEnd();

            _xml = new XmlDocument();
            // With no resolver, DTDs and external entities named in the reply are not fetched.
            _xml.XmlResolver = null;
            _xml.PreserveWhitespace = true;
            _xml.InnerXml = responseFromServer;

            //Clean up the streams and the response.
            postreqreader.Close();
            dataStream.Close();
            response.Close();
            
        }
    }

    /// <summary>
    /// Keys and values are URL encoded and joined, so {a:1, b:"x y"} gives "a=1&amp;b=x+y" in
    /// Hashtable order. A null value throws.
    /// </summary>
    private string EncodePostData(Hashtable data)
    {
        var result = string.Empty;
        foreach (DictionaryEntry d in data)
            result += WebUtility.UrlEncode(d.Key.ToString()) + '='
                + WebUtility.UrlEncode(d.Value.ToString()) + '&';

        // An empty table gives an empty body.
        if (result.Length == 0)
            return result;

        // This drops the trailing '&'.
        return result.Substring(0, result.Length - 1);
    }

    public XmlDocument data
    {
        get { return _xml; }
    }
}
