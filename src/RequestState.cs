using System.IO;
using System.Net;

namespace BelviNo
{
    /// <summary>
    /// What a licence request carries between its asynchronous steps.
    /// </summary>
    public class RequestState
    {
        public HttpWebRequest Request;
        public HttpWebResponse Response;
        public Stream RequestStream;
        public byte[] data1;
        public byte[] data2;
        public string progress;
        public string ResponseString;
        public string FailureString;
        public bool IsSuccess;
    }
}
