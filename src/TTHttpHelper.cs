/*
 * Sends HTTP requests to the web service and returns the body as a string, a StreamReader or a
 * parsed JsonObject, turning transport errors and service failures into TTWebServiceException.
 * Every method goes through Request, which makes a GET, or a form POST when a body is given, using
 * a timeout from getDefaultTimeOut or from the caller. The logon variants first make sure a
 * session exists through TTLogonHelper and append the stored token to the URI. They then read the
 * reply's success code: 1 returns the data, 0 throws with the service's error text, -1 logs on
 * again and repeats the request, and anything else returns null. Replies beginning with "<h1>"
 * count as a missing service, and the NoLogon variants skip the session, token and retry steps.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.IO;
using System.Json;
using Newtonsoft.Json;

namespace VelreVo
{
    public static class TTHttpHelper
    {
        /// <summary>
        /// In milliseconds, as HttpWebRequest.Timeout expects; used when no timeout is stored.
        /// </summary>
        public const int DEFAULT_TIMEOUT = 30000;

        /// <summary>
        /// This Method returns the configured timeout (in seconds)
        /// </summary>
        /// <returns>DEFAULT_TIMEOUT if nothing has been configured.
        /// The configured value * 1000 if it has been configured.</returns>
        private static int getDefaultTimeOut()
        {
            int returnValue = 0;
            // TryParse leaves 0 when the stored value is missing or not a number, so that case and
            // a stored 0 both fall back to DEFAULT_TIMEOUT.
            int.TryParse(TTStorageHelper.GetFromStorage("timeout"), out returnValue);

            if (returnValue == 0)
            {
                returnValue = DEFAULT_TIMEOUT;
            }
            else
            {
                // The stored value is in seconds, e.g. "45" becomes 45000 ms.
                returnValue *= 1000;
            }

            return returnValue;
        }

        /// <summary>
        /// Reads the whole body with the default timeout, with no token and no success check.
        /// </summary>
        public static string MakeHttpRequest(string uri)
        {
            StringBuilder sb = new StringBuilder();
            HttpWebResponse response = Request(uri, getDefaultTimeOut());
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);

            string read;
            // ReadLine drops line breaks, so a multi-line body is joined into one line, e.g.
            // "a\nb" returns "ab".
            while ((read = reader.ReadLine()) != null)
            {
                sb.Append(read);
            }

            reader.Close();
            response.Close();

            return sb.ToString();
        }

        /// <summary>
        /// Returns the raw JSON string rather than a parsed object, after checking the success code
        /// through TTJsonBaseResult.
        /// </summary>
        public static string MakeLogonHttpRequest(string uri)
        {
            // Logs on only when no valid session exists, so TTStorageHelper.token is current
            // before it is appended.
            if (!TTLogonHelper.CheckLogonSession())
            {
                TTLogonHelper.LogOnLorbeZo();
            }
            StringBuilder sb = new StringBuilder();
            // The uri must already have a query string, since the token is joined with '&', e.g.
            // "x?a=1" becomes "x?a=1&token=" plus the token.
            HttpWebResponse response = Request(uri + "&token=" + TTStorageHelper.token, getDefaultTimeOut());
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string read;

            while ((read = reader.ReadLine()) != null)
            {
                sb.Append(read);
            }

            reader.Close();
            response.Close();
            string json = sb.ToString();
            // An HTML reply starting with <h1> is reported as service not found before any JSON
            // parsing is tried.
            if (!json.StartsWith("<h1>"))
            {
                // Only success and errorMessage of TTJsonBaseResult are used here.
                TTJsonBaseResult baseResult = JsonConvert.DeserializeObject<TTJsonBaseResult>(json);
                if (baseResult.success == 1)
                {
                    return sb.ToString();
                }
                else if (baseResult.success == 0)
                {
                    throw new TTWebServiceException(baseResult.errorMessage);
                }
                else if (baseResult.success == -1)
                {
                    // Code -1 means the session was refused: log on again and repeat the whole
                    // request, which appends the new token; this repeats for as long as the
                    // service keeps answering -1.
                    TTLogonHelper.LogOnLorbeZo();
                    return MakeLogonHttpRequest(uri);
                }
                else
                {
                    // Any other success code returns null, which callers must handle.
                    return null;
                }
            }
            else
            {
                throw new TTWebServiceException(TTLocaleHelper.getLocaleBase("serviceNotFound_ERROR"));
            }
                        
        }

        /// <summary>
        /// Same as MakeHttpRequest(string), but with a timeout in milliseconds from the caller.
        /// </summary>
        public static string MakeHttpRequest(string uri, int timeout)
        {
            StringBuilder sb = new StringBuilder();
            HttpWebResponse response = Request(uri, timeout);
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);

            string read;
            while ((read = reader.ReadLine()) != null)
            {
                sb.Append(read);
            }

            reader.Close();
            response.Close();

            return sb.ToString();
        }

        /// <summary>
        /// Returns the open reader without closing anything; the caller owns it, and closing it
        /// releases the response stream. With no encoding given, StreamReader defaults to UTF-8 and
        /// detects a byte order mark.
        /// </summary>
        public static StreamReader MakeHttpStreamRequest(string uri)
        {
            HttpWebResponse response = Request(uri, getDefaultTimeOut());
            StreamReader reader = new StreamReader(response.GetResponseStream());
            return reader;
        }

        /// <summary>
        /// A GET, or with a body a POST of that body as form data (application/x-www-form-urlencoded).
        /// </summary>
        private static HttpWebResponse Request(string uri, int timeout, string body = null)
        {
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(uri);
            // In milliseconds; it bounds both GetRequestStream and GetResponse.
            request.Timeout = timeout;
            request.Method = body == null ? "GET" : "POST";

            try
            {
                if (body != null)
                {
                    // The body is sent as is, so the caller must already form-encode it, e.g.
                    // "a=1&b=2".
                    request.ContentType = "application/x-www-form-urlencoded";
                    byte[] data = Encoding.UTF8.GetBytes(body);
                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);
                }
                // A non-success HTTP status makes GetResponse throw WebException, so callers only
                // ever receive successful responses.
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException wex)
            {
                // Every WebException, timeouts included, is rethrown as TTWebServiceException with
                // a fixed prefix plus the original message; the original exception is not
                // attached.
                throw new TTWebServiceException("Kan geen verbinding maken met server: " + wex.Message);
            }
        }

        public static JsonObject MakeJsonHttpRequest(string uri)
        {
            // Checks for an ongoing and valid logon session, if not the app reconnects.
            if (!TTLogonHelper.CheckLogonSession())
            {
                TTLogonHelper.LogOnLorbeZo();
            }

            StringBuilder sb = new StringBuilder();
            HttpWebResponse response = Request(uri + "&token=" + TTStorageHelper.token, getDefaultTimeOut());
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);

            string read;
            while ((read = reader.ReadLine()) != null)
            {
                sb.Append(read);
            }

            reader.Close();
            response.Close();
            string json = sb.ToString();

            if (!json.StartsWith("<h1>"))
            {
                // The reply is parsed twice: jsObj is what gets returned, while baseResult
                // supplies the success code.
                JsonObject jsObj = TTJsonHelper.jsonToObject(json);
                TTJsonBaseResult baseResult = JsonConvert.DeserializeObject<TTJsonBaseResult>(json);
                if (baseResult.success == 1)
                {
                    return jsObj;
                }
                else if (baseResult.success == 0)
                {
                    // The error text here comes from the lowercase "errormessage" key of the JSON,
                    // not from TTJsonBaseResult.
                    throw new TTWebServiceException((String)jsObj["errormessage"]);
                }
                else if (baseResult.success == -1)
                {
                    TTLogonHelper.LogOnLorbeZo();
                    // Retries through the timeout overload with the default timeout, so any
                    // further -1 replies are handled there.
                    return MakeJsonHttpRequest(uri, getDefaultTimeOut());
                }
                else
                {
                    return null;
                }
            }
            else
            {
                throw new TTWebServiceException(TTLocaleHelper.getLocaleBase("serviceNotFound_ERROR"));
            }
        }

        /// <summary>
        /// For calls made without a session: no logon check and no token, and a non-null body turns
        /// the request into a form POST.
        /// </summary>
        public static JsonObject MakeNoLogonJsonHttpRequest(string uri, string body = null)
        {
            StringBuilder sb = new StringBuilder();
            HttpWebResponse response = Request(uri, getDefaultTimeOut(), body);
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);

            string read;
            while ((read = reader.ReadLine()) != null)
            {
                sb.Append(read);
            }

            reader.Close();
            response.Close();
            string json = sb.ToString();

            if (!json.StartsWith("<h1>"))
            {
                JsonObject jsObj = TTJsonHelper.jsonToObject(json);
                // Casting the "success" value to int throws when the key is absent, so a reply
                // without it fails here.
                if ((int)jsObj["success"] == 1)
                {
                    return jsObj;
                }
                else if ((int)jsObj["success"] == 0)
                {
                    throw new TTWebServiceException((String)jsObj["errormessage"]);
                }
                else
                {
                    // Every other code, -1 included, returns null, since there is no session to
                    // renew.
                    return null;
                }
            }
            else
            {
                // An <h1> reply gives a plain "Parse Error" here instead of the localized message.
                throw new TTWebServiceException("Parse Error");
            }
        }

        public static JsonObject MakeJsonHttpRequest(string uri, int timeout)
        {
            // Checks for an ongoing and valid logon session, if not the app reconnects.
            // This is needed to get the current empID and token.
            if (!TTLogonHelper.CheckLogonSession())
            {
                TTLogonHelper.LogOnLorbeZo();
            }

            StringBuilder sb = new StringBuilder();
            HttpWebResponse response = Request(uri + "&token=" + TTStorageHelper.token, timeout);
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);

            string read;
            while ((read = reader.ReadLine()) != null)
            {
                sb.Append(read);
            }

            reader.Close();
            response.Close();
            string json = sb.ToString();
            // Rejects an <h1> reply up front and then continues without nesting; the outcomes
            // match the overload without timeout.
            if (json.StartsWith("<h1>"))
            {
                throw new TTWebServiceException(TTLocaleHelper.getLocaleBase("serviceNotFound_ERROR"));
            }

            JsonObject jsObj = TTJsonHelper.jsonToObject(json);
            // Reads success straight from the parsed JsonObject rather than through
            // TTJsonBaseResult.
            if ((int)jsObj["success"] == 1)
            {
                return jsObj;
            }
            else if ((int)jsObj["success"] == 0)
            {
                throw new TTWebServiceException((String)jsObj["errormessage"]);
            }
            else if ((int)jsObj["success"] == -1)
            {
                TTLogonHelper.LogOnLorbeZo();
                // Repeats with the same timeout after the new logon.
                return MakeJsonHttpRequest(uri, timeout);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Timeout overload of the NoLogon request with the same handling, including null for any
        /// success code other than 1 or 0.
        /// </summary>
        public static JsonObject MakeNoLogonJsonHttpRequest(string uri, int timeout, string body = null)
        {
            StringBuilder sb = new StringBuilder();
            HttpWebResponse response = Request(uri, timeout, body);
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);

            string read;
            while ((read = reader.ReadLine()) != null)
            {
                sb.Append(read);
            }

            reader.Close();
            response.Close();
            string json = sb.ToString();
            if (json.StartsWith("<h1>"))
            {
                throw new TTWebServiceException("Parse Error");
            }

            JsonObject jsObj = TTJsonHelper.jsonToObject(json);
            if ((int)jsObj["success"] == 1)
            {
                return jsObj;
            }
            else if ((int)jsObj["success"] == 0)
            {
                throw new TTWebServiceException((String)jsObj["errormessage"]);
            }
            else
            {
                return null;
            }
        }
    }
}
