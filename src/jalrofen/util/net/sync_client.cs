/*
 * Performs HTTP GET and POST requests over HttpWebRequest with JSON accept and content types,
 * returning a tuple of body, response header name/value pairs and numeric status code. Every
 * public method funnels into _request; the text variants decode the body as UTF-8 through
 * parseBody, while getBytes returns the raw bytes. _request builds the request from the optional
 * request_options and writes the optional payload. It reads the reply through
 * getResponseNoException, so error status codes come back as ordinary responses. The assert
 * variants throw on any status other than 200; the others log it and return it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using jalrofen.util.collections;
using jalrofen.util.logging;

namespace jalrofen.util.net
{
    public static class AsyncClient
    {

        public async static Task<(string, (string, string)[], int)> get(string url, request_options? opts = null)
        {
            return parseBody(await getBytes(url, opts));
        }

        public async static Task<(byte[], (string, string)[], int)> getBytes(string url, request_options? opts = null)
        {
            return await _request("GET", url, null, opts, false);
        }

        /// <summary>
        /// Same request as get, but a status other than 200 raises an exception after the warning
        /// is logged, so the caller never receives the error body.
        /// </summary>
        public async static Task<(string, (string, string)[], int)> assertGet(string url, request_options? opts = null)
        {
            var tmp = await _request("GET", url, null, opts, true);
            return parseBody(tmp);
        }

        public async static Task<(string, (string, string)[], int)> post(string url, object payload, request_options? opts = null)
        {
            var tmp = await _request("POST", url, payload, opts, false);
            return parseBody(tmp);
        }

        public async static Task<(string, (string, string)[], int)> assertPost(string url, object payload, request_options? opts = null)
        {
            var tmp = await _request("POST", url, payload, opts, true);
            return parseBody(tmp);
        }


        /// <summary>
        /// The body is decoded as UTF-8 whatever charset the response declares.
        /// </summary>
        static (string, (string, string)[], int) parseBody((byte[], (string, string)[], int) input)
        {
            return (Encoding.UTF8.GetString(input.Item1), input.Item2, input.Item3);
        }

        static async Task<(byte[], (string, string)[], int)> _request(string method, string url, object payload, request_options? opts, bool throwException)
        {

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            // The timeout is in milliseconds; with no options or no timeoutMillis value, 30000 (30
            // seconds) applies.
            request.Timeout = opts?.timeoutMillis ?? 30000;
            request.Accept = "application/json";
            request.ContentType = "application/json";
            if (opts?.cookie != null)
                request.Headers["Cookie"] = opts?.cookie;


            // Basic credentials for this exact URL are attached only when both user and pass are
            // set.
            if (opts?.user != null)
            {
                if (opts?.pass != null)
                {
                    request.Credentials = new CredentialCache() {
                        {new Uri(url),"Basic", new NetworkCredential(opts?.user, opts?.pass) }
                    };
                    request.PreAuthenticate = true;
                }
            }

            if (opts?.headers is object)
            {
                foreach (var h in opts?.headers ?? new Dictionary<string, string>())
                {
                    request.Headers.Add(h.Key, h.Value);
                }
            }

            // The gzip option marks the request body as gzip-encoded, and the payload is
            // compressed to match below; decompression of the response is enabled whether or not
            // this option is set.
            if (opts?.gzip == true)
                request.Headers.Add(HttpRequestHeader.ContentEncoding, "gzip");
            request.AutomaticDecompression = DecompressionMethods.GZip;

            // Redirects are switched on only for a positive maxRedirections; with null or 0,
            // AllowAutoRedirect keeps the HttpWebRequest default.
            if (opts?.maxRedirections > 0)
            {
                request.AllowAutoRedirect = true;
                request.MaximumAutomaticRedirections = opts?.maxRedirections??100;
            }

            if (payload is not null)
            {
                // A string payload is sent unchanged; any other object is serialized to JSON
                // first.
                string content = payload is string ? payload as string : JsonUtils.serialize(payload, false);
                byte[] data = Encoding.UTF8.GetBytes(content);
                if (opts?.gzip == true)
                    data = compress(data);

                using (var req = await request.GetRequestStreamAsync())
                {
                    await req.WriteAsync(data, 0, data.Length);
                }
            }

            // The response is disposed when the method exits, so headers and body are both read
            // before that.
            using var response = await getResponseNoException(request);
            var responseHeaders = response.Headers;
            var parsedResponseHeaders = responseHeaders.AllKeys.map(a => (a, responseHeaders.Get(a))).toArray();
            byte[] resp = await readBytesToEndAsync(response.GetResponseStream());
            // Only 200 counts as success; any other code, for example 201 or 404, is logged with
            // the raw body and then either thrown or returned, depending on throwException.
            if (response.StatusCode == HttpStatusCode.OK)
                return (resp, parsedResponseHeaders, (int)response.StatusCode);
            var err = $"http response code: {(int)response.StatusCode}, url: {url}";
            Logger.warn(new log_entry() { message = err, status = response.StatusCode.ToString(), data = resp });
            if (throwException)
                throw new Exception(err);
            return (resp, parsedResponseHeaders, (int)response.StatusCode);
        }

        static byte[] compress(byte[] source)
        {
            var ms = new MemoryStream();

            // leaveOpen is true so ms can still be read after the GZipStream is disposed;
            // disposing it first writes the final gzip data that ToArray then picks up.
            using (var zipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true))
                zipStream.Write(source, 0, source.Length);
            return ms.ToArray();
        }

        /// <summary>
        /// Error status codes like 400 make the request throw a WebException.
        /// This catches the WebException and returns the HttpWebResponse
        /// it carries instead.
        /// </summary>
        static async Task<HttpWebResponse> getResponseNoException(HttpWebRequest req)
        {
            try
            {
                return (HttpWebResponse)(await req.GetResponseAsync());
            }
            catch (WebException we)
            {
                var response = we.Response as HttpWebResponse;
                if (response != null) { return response; }
                // With no HTTP response at all, for example on a timeout or a name-resolution
                // failure, the exception is logged with the URL and rethrown.
                Logger.warn(new log_entry() { url = req.RequestUri.ToString(), message = we.Message });
                throw;
            }
        }

        static async Task<byte[]> readBytesToEndAsync(System.IO.Stream source)
        {
            int blockSize = 4096;

            MemoryStream buffer = new MemoryStream();

            byte[] block = new byte[blockSize];
            // Reads in 4096-byte blocks until ReadAsync returns 0; a 5000-byte body takes reads of
            // 4096, then 904, then 0.
            int bytesread = await source.ReadAsync(block, 0, blockSize);
            while (bytesread > 0)
            {
                buffer.Write(block, 0, bytesread);
                bytesread = await source.ReadAsync(block, 0, blockSize);
            }

            // GetBuffer returns the whole backing array, which can be longer than the data
            // written, so only Position bytes are copied out.
            byte[] dest = new byte[buffer.Position];
            Array.Copy(buffer.GetBuffer(), dest, dest.Length);
            return dest;
        }
    }
}
