// Stand-in for the remote feed server that HttpFeedPublisher posts feeds to and
// HttpSseFeedLoader reads them from. It is not part of the library: it keeps the body of each
// POST under the request's path and answers a GET of a path with the body last posted there,
// or 404 while none was.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace Stubs
{
    public static class FeedServer
    {
        /// <summary>
        /// dotnet run --project stubs/FeedServer -- http://127.0.0.1:8080/
        /// </summary>
        public static void Main(string[] args)
        {
            Start(args[0]);
            Console.WriteLine("Feed server stand-in listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts listening on the prefix and serves requests on a background thread until the
        /// returned listener is stopped.
        /// </summary>
        public static HttpListener Start(string prefix)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() => Serve(listener)) { IsBackground = true }.Start();
            return listener;
        }

        private static void Serve(HttpListener listener)
        {
            Dictionary<string, byte[]> bodies = new Dictionary<string, byte[]>();
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // the listener was stopped
                }
                string path = context.Request.Url.AbsolutePath;
                byte[] body = null;
                if (context.Request.HttpMethod == "POST")
                {
                    MemoryStream posted = new MemoryStream();
                    context.Request.InputStream.CopyTo(posted);
                    bodies[path] = posted.ToArray();
                }
                else if (!bodies.TryGetValue(path, out body))
                    context.Response.StatusCode = 404;
                if (body != null)
                    context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
