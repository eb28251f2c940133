using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace WebFile
{
    /// <summary>
    /// Downloads one resource per call, blocking or via BeginRead callbacks. Credentials, the
    /// password dialog and the ETag table are static, so every instance in the process shares them.
    /// </summary>
    public class WebFile
    {
        #region " Class Constants/Variables/Enums "

        /// <summary>
        /// bytesReceived is the size of the latest chunk in the blocking download, but the running
        /// total in the background one. bytesTotal is -1 in the background download when the server
        /// sends no length.
        /// </summary>
        public delegate void DataWrittenEventHandler(int bytesReceived, int bytesTotal);
        public delegate void WriteErrorEventHandler(Exception ex);
        public delegate void CompletedEventHandler();

        public event DataWrittenEventHandler DataWritten;
        public event WriteErrorEventHandler WriteError;
        public event CompletedEventHandler Completed;

        //This enumerator keeps track of the current state of the file transfer
        public enum TransferStateEnum
        {
            NoState,
            Starting,
            Running,
            Completed,
            Canceled,
            Stopping,
            NotModified,
            Error
        }

        private HttpWebRequest wReq; //Instance of the HTTPWebRequest class used for the connection to the server
        private HttpWebResponse wResp; //Instance of the HTTPWebResponse class used for the connection to the server
        private Stream responseStream; //Stream object used to read response to request
        /// <summary>
        /// Used for both the connect timeout and the read/write timeout of each request.
        /// </summary>
        private int lngTimeout; // time, in milliseconds, to specify connection timeout to the server.
        private byte[] buffer; //Buffer used to read in from the response stream

        private int bufferSpaceUsed;    //Total amount of buffer used
        private int byteCount;       //Total number of bytes received
        private int numBytesRead;    //Temp byte holder
        private int fileLength;      //Length of file being received
        private BinaryWriter writer; //file handler interface that actually writes file
        private AsyncCallback asyncReadCallback; //callback function for asynchronous reads
        private TransferStateEnum tsTransferState; //Tracks current state of transfer operation
        private const string SecureChannelFailureMessage = "Unable to establish a trusted secure connection with the web server. You may need to download and install the appropriate security certificate for your web server. Contact your system administrator for further assistance.";
        #endregion

        #region " Public Properties "

        public TransferStateEnum TransferState
        {
            get
            {
                return tsTransferState;
            }
        }

        /// <summary>
        ///  Bytes received is the number of bytes received in the communication from the server during
        ///  either and asynchronous or synchronous file download.
        /// </summary>
        /// <returns>Number of bytes received in the communication from the server during and asynchronous or
        ///   synchronous file download.</returns>
        public long BytesReceived
        {
            get
            {
                return byteCount;
            }
        }

        /// <summary>
        ///  Bytes total is the total size of the file requested from the server during a synchronous or asynchronous download.
        /// </summary>
        /// <returns>Total size of the file requested durring a synchronous or asycronous download.</returns>
        public long BytesTotal
        {
            get
            {
                return fileLength;
            }
        }

        /// <summary>
        ///  Timeout time, in milliseconds, to specify the time to wait in miliseconds, less than or
        ///  equal to the default minute of time, for a response to your request for data from the
        ///  specified Uniform Resource Identifier (URI).
        /// </summary>
        /// <returns>Variant representing the number of the milliseconds requested as the timeout
        ///   value for a web request.</returns>
        public int Timeout
        {
            get
            {
                return lngTimeout;
            }
            set
            {
                // Accepts 1000 to 60000 ms inclusive.
                if (value < 1000 || value > 60000)
                {
                    throw new ArgumentOutOfRangeException("Value", value, Constants.GetString("strTimeoutOutOfRange", "Supplied timeout value is out of range. Timeout values must be betweeen 1000 and 6000 ms."));
                }
                lngTimeout = value;
            }
        }

        #endregion

        #region " Instance Constructors "

        public WebFile()
        {
            // The default of 30000 ms lies inside the range the Timeout setter accepts.
            lngTimeout = 30000; //this value is in milliseconds (30 seconds)

            buffer = new byte[Constants.STREAM_BUFFER_SIZE + 1]; //Clear the buffer
            bufferSpaceUsed = 0; //Clear out any values for bytes transferred
            byteCount = 0; //Clear out any value for bytes transferred
            numBytesRead = 0; //Clear any leftover value
            fileLength = 0; //Initialize transferred file length to 0
            asyncReadCallback = new AsyncCallback(ReadCallBack); //Instantiate an instance of the asynchronous delegate
            tsTransferState = TransferStateEnum.NoState;
        }
        #endregion

        #region " Private Methods "
        /// <summary>
        /// Closes the writer first, then the response stream, then the response. Each is nulled so
        /// a second call does nothing.
        /// </summary>
        private void CleanUp()
        {
            //Close output file stream
            if (writer != null)
            {
                writer.Close();
                writer = null;
            }

            //close the response stream against the resource
            if (responseStream != null)
            {
                responseStream.Close();
                responseStream = null;
            }

            //Close the connection to the server
            if (wResp != null)
            {
                wResp.Close();
                wResp = null;
            }
        }

        /// <summary>
        /// If wReq is null, this is a first attempt and credentials come from the URI or the
        /// default credentials. Otherwise the failed response in wEx is used to ask the user. Any
        /// earlier request is aborted before the replacement is built.
        /// </summary>
        private void MakeConnection(Uri ResourceAddress, string cookie, WebException wEx, DateTime cacheTimestamp)
        {
            if (wReq != null)
            {
                wReq.Abort();
            }

            HttpWebRequest lreq = (HttpWebRequest)WebRequest.Create(ResourceAddress);

            if (wReq == null)
            {
                if (string.Empty.Equals(ResourceAddress.UserInfo))
                {
                    // The cache is static, so the default credentials are added only by the first
                    // connection in the process that has no user info.
                    if (IsCredentialCacheEmpty())
                    {
                        // Mono refuses default credentials for Negotiate; the request then goes
                        // without them until a challenge prompts for a password.
                        try { passwordCache.Add(lreq.RequestUri, NEGOTIATE, (NetworkCredential)CredentialCache.DefaultCredentials); }
                        catch (ArgumentException) { }
                        PasswordForm.Authentication = frmPassword.AuthenticationType.Domain;
                        PasswordForm.Title = ResourceAddress.Host;
                        PasswordForm.Realm = ResourceAddress.Host;
                    }
                }
                else
                {
                    // Expects UserInfo in user:password form. The pair replaces any Basic entry
                    // already cached for this URI.
                    string[] up = ResourceAddress.UserInfo.Split(':');
                    NetworkCredential cred = new NetworkCredential(up[0], up[1]);
                    passwordCache.Remove(lreq.RequestUri, BASIC);
                    passwordCache.Add(lreq.RequestUri, BASIC, cred);
                    PasswordForm.Authentication = frmPassword.AuthenticationType.Basic;
                    PasswordForm.Title = ResourceAddress.Host;
                    PasswordForm.UserName = up[0];
                    PasswordForm.Password = up[1];
                }
                lreq.Credentials = passwordCache;
            }
            else
            {
                PromptPassword(PasswordForm, lreq, (HttpWebResponse)wEx.Response, wEx);
            }

            lreq.Proxy.Credentials = CredentialCache.DefaultCredentials;

            if (cookie != null && !string.Empty.Equals(cookie))
            {
                lreq.Headers.Add("Cookie", cookie);
            }
            lreq.UserAgent = "RALLALIA WebFile Retrieval";
            lreq.Timeout = lngTimeout;
            lreq.ReadWriteTimeout = lngTimeout;
            // DateTime.MinValue sends no If-Modified-Since header, so the request is
            // unconditional.
            lreq.IfModifiedSince = cacheTimestamp;
            wReq = lreq;
        }

        /// <summary>
        /// CredentialCache exposes no count, so emptiness is tested by trying to enumerate one
        /// entry.
        /// </summary>
        private bool IsCredentialCacheEmpty()
        {
            IEnumerator entries = passwordCache.GetEnumerator();
            return !entries.MoveNext();
        }

        /// <summary>
        /// Rethrows theException when the response carries no WWW-Authenticate header or the user
        /// cancels the dialog. Scheme preference is Negotiate, Kerberos, NTLM, Digest, then Basic.
        /// The chosen credential replaces any cached one for this URI and scheme.
        /// </summary>
        private void PromptPassword(frmPassword theForm, HttpWebRequest theRequest, HttpWebResponse theResponse, WebException theException)
        {
            bool hasHeader = false;
            for (int i = 0; i <= theResponse.Headers.AllKeys.Length - 1; i++)
            {
                if (string.Compare(theResponse.Headers.AllKeys[i], WWW_AUTHENTICATE, true) == 0)
                {
                    hasHeader = true;
                    break;
                }
            }
            if (!hasHeader)
            {
                throw theException;
            }

            Hashtable ht = new Hashtable();
            string name = theResponse.Headers[WWW_AUTHENTICATE];
            bool in_string = false;
            int last_index = 0;
            // Splits the challenge on commas that are outside quotes, so a quoted realm containing
            // commas stays whole. For example, "Negotiate,NTLM" yields the keys "negotiate" and
            // "ntlm".
            for (int i = 0; i < name.Length; i++)
            {
                if (name[i] == '"')
                {
                    in_string = !in_string;
                }
                else if (name[i] == ',' && !in_string)
                {
                    DoAdd(ht, name.Substring(last_index, i - last_index));
                    last_index = i + 1;
                }
            }
            DoAdd(ht, name.Substring(last_index));

            if (ht.ContainsKey(NEGOTIATE_LOW) || ht.ContainsKey(KERBEROS_LOW) || ht.ContainsKey(NTLM_LOW))
            {
                theForm.Authentication = frmPassword.AuthenticationType.Domain;
            }
            else if (ht.ContainsKey(DIGEST_LOW))
            {
                theForm.Authentication = frmPassword.AuthenticationType.Basic;
                theForm.Realm = Conversions.ToString(ht[DIGEST_LOW]);
            }
            else if (ht.ContainsKey(BASIC_LOW))
            {
                theForm.Authentication = frmPassword.AuthenticationType.Basic;
                theForm.Realm = Conversions.ToString(ht[BASIC_LOW]);
            }
            else
            {
                throw new WebException(string.Format(Constants.GetString("strUnknownAuthScheme", "Unable to handle this authentication scheme: {0}"), name));
            }

            if (theForm.ShowDialog() != DialogResult.OK)
            {
                throw theException;
            }

            NetworkCredential cred = null;
            string authType = string.Empty;
            if (ht.ContainsKey(NEGOTIATE_LOW))
            {
                cred = new NetworkCredential(theForm.UserName, theForm.Password, theForm.Domain);
                authType = NEGOTIATE;
            }
            else if (ht.ContainsKey(KERBEROS_LOW))
            {
                cred = new NetworkCredential(theForm.UserName, theForm.Password, theForm.Domain);
                authType = KERBEROS;
            }
            else if (ht.ContainsKey(NTLM_LOW))
            {
                cred = new NetworkCredential(theForm.UserName, theForm.Password, theForm.Domain);
                authType = NTLM;
            }
            else if (ht.ContainsKey(DIGEST_LOW))
            {
                cred = new NetworkCredential(theForm.UserName, theForm.Password);
                authType = DIGEST;
            }
            else if (ht.ContainsKey(BASIC_LOW))
            {
                cred = new NetworkCredential(theForm.UserName, theForm.Password);
                authType = BASIC;
            }

            passwordCache.Remove(theRequest.RequestUri, authType);
            passwordCache.Add(theRequest.RequestUri, authType, cred);
            theRequest.Credentials = passwordCache;
        }

        /// <summary>
        /// Keys are lowercased. For Basic and Digest the stored value is the quoted realm, which is
        /// also lowercased.
        /// </summary>
        private void DoAdd(Hashtable ht, string value)
        {
            value = value.ToLower();
            if (value.ToLower().StartsWith(BASIC_LOW))
            {
                string realm = Regex.Match(value, "ealm=\"(.*)?\"").Groups[1].Value;
                ht.Add(BASIC_LOW, realm);
            }
            else if (value.ToLower().StartsWith(DIGEST_LOW))
            {
                string realm = Regex.Match(value, "ealm=\"(.*)?\"").Groups[1].Value;
                ht.Add(DIGEST_LOW, realm);
            }
            else
            {
                ht.Add(value, string.Empty);
            }
        }
        //------------------------------------------------------------------------------------------------------------------
        // Method     : GetResponse
        // Call Syntax: Get the response stream synchronously.  
        //            
        // Parameters : ResourceAddress (Uri)
        //            : localfilename (String)
        //            : cacheTimestamp (Date)
        //            : length (Integer, returned)
        //            : strCookie (String)
        // Return     : The response stream, or Nothing if there is nothing to download
        //------------------------------------------------------------------------------------------------------------------
        public Stream GetResponse(Uri ResourceAddress, string localfilename, DateTime cacheTimestamp, ref int length, string strCookie = "")
        {
            // Returns null when there is nothing to read: not modified, ETag unchanged, or
            // secure-channel failure. On success the caller reads the stream of the response this
            // instance still holds.
            try
            {
                //Get file length
                length = GetResponse(ResourceAddress, localfilename, cacheTimestamp, strCookie);

                if (length == -1 && wResp == null)
                {
                    return null;
                }
                //Return the response stream
                return wResp.GetResponseStream();
            }
            catch (WebException ex)
            {
                // Tags the exception with the URL and a status string such as "404 - NotFound", or
                // an empty string when there was no response, before rethrowing it.
                ex.Data.Add(RequestedFileExceptionDataKey, ResourceAddress.AbsoluteUri.ToString());

                HttpWebResponse response = null;
                if (ex.Response != null)
                {
                    response = (HttpWebResponse)ex.Response;
                }
                ex.Data.Add(ReturnCodeExceptionDataKey, GetResponseStatusInfo(response));

                throw;
                //Throw a WebException as the error. The outer layers will do the work.
            }
        }

        /// <summary>
        /// Makes the full request only to learn the length, then closes everything. Returns -1 in
        /// the same cases GetResponse returns null, and Completed has already fired in those cases.
        /// </summary>
        public int GetFileLength(Uri ResourceAddress, string localfilename, DateTime cacheTimestamp, string strCookie = "")
        {
            int length_Renamed;
            length_Renamed = GetResponse(ResourceAddress, localfilename, cacheTimestamp, strCookie);

            //If we're done, we need to close everything before we return
            CleanUp();

            //Return values
            return length_Renamed;
        }

        /// <summary>
        ///  Holds the instance of the passwordDialog.
        /// </summary>
        private static frmPassword PasswordForm = new frmPassword();
        private static Hashtable cachedETag = new Hashtable();

        /// <summary>
        /// Returns the Content-Length, which is -1 when the server sends none. A length above
        /// int.MaxValue throws OverflowException. Returns -1 when nothing needs downloading. Each
        /// failure at attempts 0, 1 or 2 may be retried, so at most four requests are sent before
        /// the exception is rethrown.
        /// </summary>
        private int GetResponse(Uri ResourceAddress, string localfilename, DateTime cacheTimestamp, string strCookie = "")
        {
            int attempts = 0;

            tsTransferState = TransferStateEnum.Starting;
            wReq = null;

            do
            {
                try
                {
                    //Check if connection is initialized. If not, initialize it.
                    if (wReq == null)
                    {
                        MakeConnection(ResourceAddress, strCookie, null, cacheTimestamp);
                    }

                    //Get the response
                    wResp = (HttpWebResponse)wReq.GetResponse();
                }
                catch (WebException e)
                {
                    HttpWebResponse response = null; //The response parameter returns an HttpWebResponse object that has network connection information 

                    if (e.Response != null)
                    {
                        response = (HttpWebResponse)e.Response;
                    }
                    // Certificate problems are reported to the user and end the transfer as Error
                    // without throwing.
                    if (e.Status == WebExceptionStatus.SecureChannelFailure || e.Status == WebExceptionStatus.TrustFailure)
                    {
                        MessageBox.Show(SecureChannelFailureMessage, Constants.GetString("strProductName", "RALLALIA Viewer"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        tsTransferState = TransferStateEnum.Error;
                        CleanUp();
                        Completed?.Invoke();
                        return -1;
                    }
                    else
                    {
                        // With no response, a protocol violation is treated as not modified, but
                        // only when a conditional timestamp was sent.
                        if (response == null && e.Status == WebExceptionStatus.ServerProtocolViolation && !(DateTime.Compare(cacheTimestamp, DateTime.MinValue) == 0))
                        {
                            tsTransferState = TransferStateEnum.NotModified;
                            CleanUp();
                            Completed?.Invoke();
                            return -1;
                        }
                        else if (response != null && response.StatusCode == HttpStatusCode.NotModified) //If the timestamp hasn't changed since the last download we don't change anything
                        {
                            tsTransferState = TransferStateEnum.NotModified;
                            CleanUp();
                            Completed?.Invoke();
                            return -1;
                        }

                        // The proxy challenge goes through MakeConnection's prompt path because
                        // wReq is already set.
                        if (response != null && response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired) //The proxy requires authentication
                        {
                            MakeConnection(ResourceAddress, strCookie, e, cacheTimestamp);
                        }

                        if (attempts <= 2 && response != null && e.Status == WebExceptionStatus.ProtocolError)
                        {
                            string server = response.Headers["Server"];
                            // An IIS server answering 500 is treated like 401.
                            if (response.StatusCode == HttpStatusCode.Unauthorized || (response.StatusCode == HttpStatusCode.InternalServerError && server != null && server.StartsWith("Microsoft-IIS")))
                            {
                                if (response.StatusCode == HttpStatusCode.InternalServerError)
                                {
                                    // Fake challenges are added so PromptPassword finds a header
                                    // and offers domain logon.
                                    e.Response.Headers.Add(WWW_AUTHENTICATE, NEGOTIATE);
                                    e.Response.Headers.Add(WWW_AUTHENTICATE, NTLM);
                                }
                                MakeConnection(ResourceAddress, strCookie, e, cacheTimestamp);
                            }
                        }
                        else if (attempts <= 2 && (e.Status == WebExceptionStatus.RequestCanceled || e.Status == WebExceptionStatus.Timeout))
                        {
                            // Clearing wReq makes MakeConnection build a fresh request without
                            // prompting.
                            wReq = null;
                            MakeConnection(ResourceAddress, strCookie, null, cacheTimestamp);
                        }
                        else if (attempts <= 2 && e.Status == WebExceptionStatus.ReceiveFailure)
                        {
                            wReq = null;
                            // After a dropped connection the retry is unconditional, so a 304
                            // cannot hide the body.
                            MakeConnection(ResourceAddress, strCookie, null, DateTime.MinValue);
                        }
                        else
                        {
                            tsTransferState = TransferStateEnum.Error;
                            CleanUp();
                            throw;
                        }
                    }
                }

                attempts = attempts + 1;

            } while (wResp == null);

            //If we have already downloaded the file and it's not changed see if we can cancel it entirely
            if (wResp.Headers["ETag"] != null && cachedETag.ContainsKey(localfilename) && Conversions.ToString(cachedETag[localfilename]).Equals(wResp.Headers["ETag"]) && File.Exists(localfilename))
            {
                tsTransferState = TransferStateEnum.Completed;
                FileInfo file = new FileInfo(localfilename);
                fileLength = checked((int)file.Length);
                byteCount = fileLength;
                CleanUp();
                Completed?.Invoke();
                return -1;
            }

            //Return
            return checked((int)wResp.ContentLength);
        }

        ///;-----------------------------------------------------------------------------------------------
        /// <summary>
        ///  Subroutine to synchronously request a file from an http server
        /// </summary>
        /// <param name="ResourceAddress">URI to the file to access</param>
        /// <remarks>
        ///  A synchronous file transfer means it will block other code until it's complete.
        /// </remarks>
        public void DownloadFileSynchronous(Uri ResourceAddress, string localfilename, DateTime cacheTimestamp, string strCookie = "")
        {
            responseStream = GetResponse(ResourceAddress, localfilename, cacheTimestamp, ref fileLength, strCookie);

            if (responseStream == null) return;

            fileLength = checked((int)wResp.ContentLength); //Total number of bytes in file

            if (fileLength < 0) fileLength = int.MaxValue;

            //initialize filestream against target file which will be written to
            writer = new BinaryWriter(new FileStream(localfilename, FileMode.Create, FileAccess.Write, FileShare.Read, Constants.FILE_BUFFER_SIZE));

            int bytesRead = -1;
            int byteTotal = 0;

            // Running is set only after the output file is created with FileMode.Create, which
            // truncates any earlier copy.
            tsTransferState = TransferStateEnum.Running;

            while (!(bytesRead == 0) && byteTotal < fileLength)
            {
                // Each read asks for FILE_BUFFER_SIZE bytes, which fits because buffer holds
                // STREAM_BUFFER_SIZE + 1 bytes.
                bytesRead = responseStream.Read(buffer, 0, Constants.FILE_BUFFER_SIZE);

                if (bytesRead != 0)
                {
                    DataWritten?.Invoke(bytesRead, fileLength);
                    try
                    {
                        writer.Write(buffer, 0, bytesRead);
                    }
                    catch (Exception)
                    {
                        tsTransferState = TransferStateEnum.Error;
                        throw;
                    }
                }
            }
            // The ETag is recorded only after the whole body is written. It is stored even when
            // the header is absent, and that null never matches a later ETag.
            cachedETag.Remove(localfilename);
            cachedETag.Add(localfilename, wResp.Headers["ETag"]); //cache the ETag to compare for staleness later if we need to

            //If we're done, we need to close everything before we return
            CleanUp();

            tsTransferState = TransferStateEnum.Completed;
            Completed?.Invoke();
        }

        ///;-----------------------------------------------------------------------------------------------
        /// <summary>
        ///  Initiate a file downloat from an http server
        /// </summary>
        /// <param name="ResourceAddress">URI to the file to access</param>
        public void StartDownload(Uri ResourceAddress, string localfilename, DateTime cacheTimestamp, string strCookie = "")
        {
            // Returns at once after the first BeginRead. Completion, progress and errors arrive
            // through the events, raised from ReadCallBack.
            responseStream = GetResponse(ResourceAddress, localfilename, cacheTimestamp, ref fileLength, strCookie);

            if (responseStream == null) return;

            fileLength = checked((int)wResp.ContentLength); //Total number of bytes in file

            //initialize filestream against target file which will be written to
            writer = new BinaryWriter(new FileStream(localfilename, FileMode.Create, FileAccess.Write, FileShare.Read, Constants.FILE_BUFFER_SIZE));

            //Clear variables for next round
            byteCount = 0;

            try
            {
                tsTransferState = TransferStateEnum.Running;

                //Begin asynchronous read
                responseStream.BeginRead(buffer, 0, Constants.FILE_BUFFER_SIZE, asyncReadCallback, null);
            }
            catch (Exception)
            {
                tsTransferState = TransferStateEnum.Error;
                throw;
            }
        }

        /// <summary>
        ///  Callback subroutine for asyncronous read.
        /// </summary>
        /// <param name="asyncResult"></param>
        private void ReadCallBack(IAsyncResult asyncResult)
        {
            switch (tsTransferState)
            {
                case TransferStateEnum.Running:
                    try
                    {
                        numBytesRead = responseStream.EndRead(asyncResult); //Close stream off
                        if (numBytesRead > 0)
                        {
                            byteCount += numBytesRead;
                            bufferSpaceUsed += numBytesRead;

                            if (bufferSpaceUsed % Constants.FILE_BUFFER_SIZE == 0)
                            {
                                writer.Write(buffer, 0, bufferSpaceUsed);
                                DataWritten?.Invoke(byteCount, fileLength);
                                bufferSpaceUsed = 0;
                                //Next stream from server
                                responseStream.BeginRead(buffer, 0, Constants.FILE_BUFFER_SIZE, asyncReadCallback, null);
                            }
                            else if (responseStream != null)
                            {
                                //Begin next asynchronous read to fill the rest of the buffer
                                responseStream.BeginRead(buffer, bufferSpaceUsed, Constants.FILE_BUFFER_SIZE - bufferSpaceUsed, asyncReadCallback, null);
                            }
                        }
                        else
                        {
                            //Write out any leftover bits (if any)
                            writer.Write(buffer, 0, bufferSpaceUsed);
                            DataWritten?.Invoke(byteCount, fileLength);
                            bufferSpaceUsed = 0;
                            // The path is taken from the writer because the callback has no
                            // filename, and it must be read before CleanUp closes the writer.
                            string local = ((FileStream)writer.BaseStream).Name;
                            cachedETag.Remove(local);
                            cachedETag.Add(local, wResp.Headers["ETag"]); //cache the ETag to compare for staleness later if we need to

                            //If we're done, we need to close everything before we return
                            CleanUp();
                            tsTransferState = TransferStateEnum.Completed;
                            Completed?.Invoke();
                        }
                    }
                    catch (Exception e)
                    {
                        tsTransferState = TransferStateEnum.Error;
                        // CancelDownload leaves the state as Canceled, so after a failed read
                        // TransferState reads Canceled and the error surfaces only through
                        // WriteError.
                        CancelDownload();
                        WriteError?.Invoke(e);
                    }
                    break;
                case TransferStateEnum.Completed:
                    responseStream.EndRead(asyncResult);
                    Completed?.Invoke();
                    break;
                // Once a cancel has begun, a completing read is ignored without EndRead or events.
                case TransferStateEnum.Canceled:
                case TransferStateEnum.Stopping:
                    //do nothing
                    return;
            }
        }
        ///;-----------------------------------------------------------------------------------------------
        /// <summary>
        ///  Cancel the request for the file.
        /// </summary>
        public void CancelDownload()
        {
            // Stopping is set before the streams close, so a read callback fired by the close does
            // nothing.
            tsTransferState = TransferStateEnum.Stopping;
            //Close all open streams and dispatches
            CleanUp();
            tsTransferState = TransferStateEnum.Canceled;
        }

        private static CredentialCache passwordCache = new CredentialCache();
        private const string WWW_AUTHENTICATE = "WWW-Authenticate";
        private const string BASIC = "Basic";
        private const string DIGEST = "Digest";
        private const string NTLM = "NTLM";
        private const string NEGOTIATE = "Negotiate";
        private const string KERBEROS = "Kerberos";
        private const string BASIC_LOW = "basic";
        private const string DIGEST_LOW = "digest";
        private const string NTLM_LOW = "ntlm";
        private const string NEGOTIATE_LOW = "negotiate";
        private const string KERBEROS_LOW = "kerberos";

        public const string RequestedFileExceptionDataKey = "[WebFile] Requested File";
        public const string ReturnCodeExceptionDataKey = "[WebFile] Return Code";
        private const string StatusInfoFormat = "{0} - {1}";

        /// <summary>
        /// Formats the numeric code and enum name, for example "401 - Unauthorized".
        /// </summary>
        private string GetResponseStatusInfo(HttpWebResponse response)
        {
            if (response != null)
            {
                return string.Format(StatusInfoFormat, Convert.ToInt32((int)response.StatusCode), Enum.GetName(typeof(HttpStatusCode), response.StatusCode));
            }

            return string.Empty;
        }
        #endregion

    }
}
