/*
 * Tests WebFile's synchronous download against an HttpListener on a free loopback port. The first
 * download writes the body and reports Completed. A second one, with yesterday as its date, gets a
 * 304, reports NotModified and leaves the file as it was. A request for an unknown path throws a
 * WebException whose Data holds "404 - NotFound".
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace RallaLia.Tests.WebFile
{
    // Builds WinForms objects, which must not run beside other UI tests.
    [Collection("WinForms")]
    public class WebFileTests
    {
        // A local server: "/model" (last modified in 2020) answers 304 when asked for changes
        // since a later date and sends the body otherwise; any other path is 404.
        private static HttpListener StartServer(out string prefix)
        {
            // Binding to port 0 lets the OS pick a free port; the probe is stopped so the
            // HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            prefix = "http://127.0.0.1:" + port + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // The background thread serves one request per loop. GetContext throws once the
            // listener is closed, which ends the thread.
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    if (context.Request.Url.AbsolutePath != "/model")
                        context.Response.StatusCode = 404;
                    else if (context.Request.Headers["If-Modified-Since"] != null
                             && DateTime.Parse(context.Request.Headers["If-Modified-Since"]).Year > 2020)
                        context.Response.StatusCode = 304;
                    else
                    {
                        byte[] body = Encoding.ASCII.GetBytes("model data");
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    // Closing sends the response, including the 404 and 304 ones that have no
                    // body.
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public void DownloadsAFileAndLeavesItWhenNotModified()
        {
            string prefix;
            HttpListener server = StartServer(out prefix);
            // GetTempFileName creates an empty file, which the downloads overwrite.
            string local = Path.GetTempFileName();
            try
            {
                global::WebFile.WebFile download = new global::WebFile.WebFile();
                // DateTime.MinValue as the date gives a full download.
                download.DownloadFileSynchronous(new Uri(prefix + "model"), local, DateTime.MinValue);
                Assert.Equal(global::WebFile.WebFile.TransferStateEnum.Completed, download.TransferState);
                Assert.Equal("model data", File.ReadAllText(local));

                global::WebFile.WebFile again = new global::WebFile.WebFile();
                again.DownloadFileSynchronous(new Uri(prefix + "model"), local, DateTime.Now.AddDays(-1));
                Assert.Equal(global::WebFile.WebFile.TransferStateEnum.NotModified, again.TransferState);
                Assert.Equal("model data", File.ReadAllText(local));

                WebException missing = Assert.Throws<WebException>(() =>
                    new global::WebFile.WebFile().DownloadFileSynchronous(new Uri(prefix + "absent"), local, DateTime.MinValue));
                Assert.Equal("404 - NotFound", missing.Data[global::WebFile.WebFile.ReturnCodeExceptionDataKey]);
            }
            finally
            {
                // Closing the server also stops the serving thread.
                server.Close();
                File.Delete(local);
            }
        }
    }
}
