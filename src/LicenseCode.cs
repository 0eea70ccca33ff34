/*
 * Activates a licence key over HTTP and re-checks activation data kept in isolated storage. OK
 * builds a device id by summing GPU device ids. AuthorizeLicense posts a framed request, and two
 * async callbacks write the body, then read and unscramble the reply into the shared RequestState.
 * ParseLicense reads the XML reply and recomputes a SHA-1 hash over its fields. When that hash
 * matches the server's, it replaces six settings that CheckHash later verifies with the same
 * HashString. Failures are reported on the UI thread through the dispatcher.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Browser;
using System.Xml.Linq;
using System.Windows.Threading;
using System.Threading;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.IO.IsolatedStorage;

namespace BelviNo
{
    public partial class LicenseCode : ChildWindow
    {
        #region Networking and licensing

        /// <summary>
        /// Sums DeviceId over every GPU that Analytics reports to form the device id, the same way
        /// isValidLicense does. With no GPUs the id is "0", and ids 4318 and 32902 give "37220".
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            IsStarted = true;
            string licenseId = txtSerialNumber.Text.Trim();
            Analytics adapter = new Analytics();
            int id = 0;
            foreach (GpuInformation info in adapter.GpuCollection)
            {
                id += info.DeviceId;
            }
            AuthorizeLicense(licenseId, id.ToString());
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            App.Instance.Shutdown();
        }

        /// <summary>
        /// Enables OK once the key is longer than 35 characters; nothing disables it again if the
        /// text is later shortened.
        /// </summary>
        private void txtSerialNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtSerialNumber.Text.Length > 35)
            {
                this.OKButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Polls state.IsSuccess every 100 ms and stops after 50 checks, so it blocks the calling
        /// thread for about five seconds at most. It returns the same way whether or not a reply
        /// arrived.
        /// </summary>
        private void WaitForResponse()
        {
            int count = 0;
            int MAX_RETRIES = 50;
            while (!state.IsSuccess)
            {
                Thread.Sleep(100);
                count++;

                if (count == MAX_RETRIES)
                    break;
            }
        }

        /// <summary>
        /// Joins the fields as username, uid and jsondata, then secret and deviceId separated by
        /// colons: "ann","7","{}","s","9" gives "ann7{}:s:9". The text is encoded as UTF-16
        /// little-endian before SHA-1, and the 20-byte digest comes back as a 28-character Base64
        /// string. Both callers must pass the fields in the same order to get matching hashes.
        /// </summary>
        private string HashString(string username, string uid, string jsondata, string secret, string deviceId)
        {
            string combinedString = string.Format("{1}{0}{2}:{3}:{4}", uid, username, jsondata, secret, deviceId);

            UnicodeEncoding ASCII = new UnicodeEncoding();
            byte[] inputBytes = ASCII.GetBytes(combinedString);

            SHA1Managed hash = new SHA1Managed();
            byte[] computedHash = hash.ComputeHash(inputBytes);

            string hashedStr = Convert.ToBase64String(computedHash);

            return hashedStr;
        }

        /// <summary>
        /// Recomputes HashString from the stored fields and compares it with the stored hash. The
        /// stored device id must equal deviceId unless deviceId is Identifiers.zero. When deviceId
        /// equals Identifiers.nineteen9, the result is true whatever the hash.
        /// </summary>
        public bool CheckHash(IsolatedStorageSettings userSettings, string deviceId)
        {
            string username = "";
            string uid = "";
            string jsondata = "";
            string keyfileAccess = "";
            string deviceRealId = "";
            string confirmhash = "";

            bool valid = true;
            if (userSettings.Contains(Identifiers.eight8))
                username = userSettings[Identifiers.eight8] as string;
            else
                valid = false;
            if (userSettings.Contains(Identifiers.eight0))
                uid = userSettings[Identifiers.eight0] as string;
            else
                valid = false;
            if (userSettings.Contains(Identifiers.ten0))
                jsondata = userSettings[Identifiers.ten0] as string;
            else
                valid = false;
            if (userSettings.Contains(Identifiers.eight7))
                keyfileAccess = userSettings[Identifiers.eight7] as string;
            else
                valid = false;
            if (userSettings.Contains(Identifiers.eight5))
                deviceRealId = userSettings[Identifiers.eight5] as string;
            else
                valid = false;

            if (deviceRealId != deviceId && deviceId != Identifiers.zero)
                valid = false;

            if (userSettings.Contains(Identifiers.nine))
                confirmhash = userSettings[Identifiers.nine] as string;
            else
                valid = false;

            // Any missing entry returns false here, before hashing.
            if (!valid)
                return false;

            string hashString = HashString(username, uid, jsondata, keyfileAccess, deviceRealId);
            valid = confirmhash == hashString;

            if (deviceId == Identifiers.nineteen9)
                valid = true;

            return valid;
        }

        /// <summary>
        /// Builds an rq element holding the licence key, then l (a random number below 10,000,000)
        /// and d (the device id). It encodes the request as UTF-16 and starts the async upload.
        /// DialogResult is set to true at once, before any reply arrives.
        /// </summary>
        public void AuthorizeLicense(string licenseId, string deviceId)
        {
            StringBuilder srBld = new StringBuilder(1000);
            UnicodeEncoding encoding = new UnicodeEncoding();
            int requestNumber = random.Next(10000000);
            srBld.Append("<rq>");
            srBld.Append(licenseId);
            srBld.Append("<l>");
            srBld.Append(requestNumber.ToString());
            srBld.Append("</l>");
            srBld.Append("<d>");
            srBld.Append(deviceId);
            srBld.Append("</d>");
            srBld.Append("</rq>");
            string postData = srBld.ToString();

            // The server address comes from the BELVINO_LICENSE_SERVER environment variable and
            // falls back to a fixed URL when that variable is unset.
            Uri httpServ = new Uri(Environment.GetEnvironmentVariable("BELVINO_LICENSE_SERVER") ?? "http://licensing.example/EVF/appflash.php", UriKind.Absolute);
            HttpWebRequest httpWReq = (HttpWebRequest)WebRequest.Create(httpServ);
            httpWReq.Method = "POST";

            byte[] header = new byte[] { 60, 86, 57, 46, 57, 62 };
            byte[] dataBytes = encoding.GetBytes(postData);
            // The extra 4 bytes hold the Int32 payload length that GetRequestStreamCallbackDocPost
            // writes between header and payload. ContentLength must equal the bytes actually
            // written.
            long contentLength = header.Length + dataBytes.Length + 4;

            httpWReq.ContentType = "multipart/mixed";
            httpWReq.ContentLength = contentLength;
            // The request and both byte arrays go into the shared state so the stream callback can
            // write them.
            state.Request = httpWReq;
            state.data1 = header;
            state.data2 = dataBytes;

            httpWReq.BeginGetRequestStream(new AsyncCallback(GetRequestStreamCallbackDocPost), state);
            DialogResult = true;
        }

        /// <summary>
        /// Runs when the request stream is ready. It writes the fixed header, then the payload
        /// length as 4 bytes from BitConverter in platform byte order, then the UTF-16 payload. It
        /// then closes the stream and starts waiting for the response. progress records the current
        /// step, and an exception from EndGetRequestStream is kept there as its message.
        /// </summary>
        void GetRequestStreamCallbackDocPost(IAsyncResult callbackresult)
        {
            RequestState state = (RequestState)callbackresult.AsyncState;
            state.progress = "GetRequestStreamCallback";
            HttpWebRequest request = state.Request;
            state.progress = "GetResponse";

            try
            {
                state.RequestStream = request.EndGetRequestStream(callbackresult);
            }
            catch (Exception e)
            {
                state.progress = e.Message;
            }

            state.progress = "Write";

            state.RequestStream.Write(state.data1, 0, state.data1.Length);
            state.RequestStream.Write(BitConverter.GetBytes(state.data2.Length), 0, 4);
            state.RequestStream.Write(state.data2, 0, state.data2.Length);

            state.RequestStream.Close();
            state.progress = "BeginGetResponse";

            request.BeginGetResponse(new AsyncCallback(GetResponseCallbackDocPost), state);
        }

        /// <summary>
        /// Reads three bytes from the response. If they match the expected marker, the rest is an
        /// encoded block; otherwise the body is read as UTF-8 text and ContainsError is set. Either
        /// way ParseLicense runs next, on this callback thread.
        /// </summary>
        void GetResponseCallbackDocPost(IAsyncResult callbackresult)
        {
            RequestState request_state = (RequestState)callbackresult.AsyncState;
            request_state.progress = "GetResponseCallback";
            RequestState state = request_state;
            HttpWebRequest request = state.Request;
            state.Response = (HttpWebResponse)request.EndGetResponse(callbackresult);
            state.progress = "Decrypt";

            HttpWebResponse response = state.Response;
            Stream stream = response.GetResponseStream();
            byte[] temp = new byte[3];
            byte[] data;
            int length;

            stream.Read(temp, 0, 3);
            if ((temp[0] == (byte)48) && (temp[1] == (byte)48) && (temp[2] == (byte)32)) {
                data = new byte[1024 * 1024];
                int i;
                byte b1, b2;

                // A single Read fills at most 1 MiB and may return fewer bytes; the loop still
                // transforms the whole buffer.
                stream.Read(data, 0, 1024 * 1024);

                // The length comes from the first four raw bytes, before the transform below.
                length = BitConverter.ToInt32(data, 0);
                byte[] result = new byte[data.Length];
                // Each byte has its nibbles swapped and its bits inverted, then lands at the
                // mirrored index, so the output is reversed. For example, 0x12 at index 0 becomes
                // 0x21, then 0xDE, stored in the last slot.
                for (i = 0; i < data.Length; i++) {
                    b1 = (byte)(data[i] & (byte)15);
                    b1 <<= 4;
                    b2 = (byte)(data[i] & (byte)240);
                    b2 >>= 4;
                    b2 &= (byte)15;
                    result[data.Length - 1 - i] = (byte)~(b1 | b2);
                }

                // Because of the reversal, the slice ending 4 bytes before the end holds raw bytes
                // 4 onward, in reverse order. With length 100 it spans result[N-104] to
                // result[N-5], which are raw bytes 103 down to 4, decoded as UTF-16.
                state.ResponseString = Encoding.Unicode.GetString(result, data.Length - length - 4, length);
                state.IsSuccess = true;
            } else {
                StreamReader reader = null;
                try {
                    reader = new StreamReader(stream, Encoding.UTF8);
                    state.ResponseString = reader.ReadToEnd();
                    // FailureString is set only when the text body contains that status phrase.
                    // Otherwise it keeps its value, and UnlockButtonMethod falls back to its
                    // generic message.
                    if (state.ResponseString.ToUpper().Contains("HTTP 1.1 200 OK")) {
                        state.FailureString = "Unable to verify licence key, please check your Internet connection and try again. (unexpected HTP/1.1 server response)";
                    }
                } catch {; }
                ContainsError = true;
            }

            response.Close();

            state.progress = "UnlockButton";

            ParseLicense();
        }

        void DoNothingForever()
        {

        }

        /// <summary>
        /// Shows FailureString, or a generic message when it is empty, then closes the main window.
        /// ParseLicense runs on a network callback thread, so it queues this through the
        /// Dispatcher.
        /// </summary>
        void UnlockButtonMethod()
        {
            if (String.IsNullOrEmpty(this.state.FailureString))
            {
                MessageBox.Show("Unable to activate the licence key.");
            }
            else
            {
                MessageBox.Show(this.state.FailureString);
            }
            Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// On success, parses the decoded XML: the license_key attributes give uid, username, data
        /// and secret, while message and hash are element texts. The six settings are replaced only
        /// when the server hash equals HashString over these fields, with message as the last part.
        /// </summary>
        void ParseLicense()
        {
            if (!state.IsSuccess)
            {
                Dispatcher.BeginInvoke(new Action(UnlockButtonMethod));
            }
            else
            {
                XmlReaderSettings settings;
                XmlReader reader;

                // Settings created for reader.
                settings = new XmlReaderSettings();
                settings.IgnoreWhitespace = true;

                String strServerResponse = state.ResponseString;

                // Character code 31 is a control character that XML does not allow, so it becomes
                // a space before parsing.
                strServerResponse = strServerResponse.Replace(Convert.ToChar(31), Convert.ToChar(32));

                StringReader stringReader = new StringReader(strServerResponse);

                // Pass XmlReaderSettings object into Create method.
                reader = XmlReader.Create(stringReader, settings);

                String uid = "";
                String username = "";
                String jsondata = "";
                String secret = "";
                String message = "";
                String confirmhash = "";

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == "license_key")
                        {
                            uid = reader.GetAttribute("uid");
                            username = reader.GetAttribute("username");
                            jsondata = reader.GetAttribute("data");
                            secret = reader.GetAttribute("secret");
                        }
                        else if (reader.LocalName == "message")
                        {
                            message = reader.ReadElementContentAsString();
                        }
                        else if (reader.LocalName == "hash")
                        {
                            confirmhash = reader.ReadElementContentAsString();
                        }
                    }
                }
                // message takes the deviceId position here. It is stored under Identifiers.eight5
                // below, and CheckHash later compares that value with the local device id.
                String hashString = HashString(username, uid, jsondata, secret, message);

                if (confirmhash == hashString)
                {
                    IsolatedStorageSettings appSettings = IsolatedStorageSettings.ApplicationSettings;

                    // Each key is removed first because Add throws when the key already exists.
                    if (appSettings.Contains(Identifiers.eight8))
                        appSettings.Remove(Identifiers.eight8);
                    if (appSettings.Contains(Identifiers.eight0))
                        appSettings.Remove(Identifiers.eight0);
                    if (appSettings.Contains(Identifiers.eight7))
                        appSettings.Remove(Identifiers.eight7);
                    if (appSettings.Contains(Identifiers.ten0))
                        appSettings.Remove(Identifiers.ten0);
                    if (appSettings.Contains(Identifiers.eight5))
                        appSettings.Remove(Identifiers.eight5);
                    if (appSettings.Contains(Identifiers.nine))
                        appSettings.Remove(Identifiers.nine);

                    //save user info
                    appSettings.Add(Identifiers.eight8, username);
                    appSettings.Add(Identifiers.eight0, uid);
                    appSettings.Add(Identifiers.eight7, secret);
                    appSettings.Add(Identifiers.ten0, jsondata);
                    appSettings.Add(Identifiers.eight5, message);
                    appSettings.Add(Identifiers.nine, confirmhash);
                }
            }

            // Reached on both branches, whether or not the hash matched.
            this.IsSuccess = true;
            this.DialogResult = true;
        }

        #endregion

    }
}
