/*
 * Defines two message-only exceptions: one for a missing value, and a WebException subtype for
 * web-service failures.
 */
using System;
using System.Net;

namespace VelreVo
{
    public class TTValueMissingException : Exception
    {
        public TTValueMissingException(string _message) :
            base(_message)
        {
        }
    }

    public class TTWebServiceException : WebException
    {
        public TTWebServiceException(string message) : base(message)
        {
        }
    }
}
