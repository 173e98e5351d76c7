// Stand-in for CEF's network stack: loads a URL for a frame. A registered scheme is answered by
// its factory's resource handler; http, https and file go through System.Net after the request
// handler's OnBeforeResourceLoad, and a response sent as an attachment becomes a download.
namespace Xilium.CefGlue
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.Text;
    using System.Text.RegularExpressions;

    internal static class Loader
    {
        /// <summary>Returns the status (0 when nothing came back) with the document, or -1 when the response became a download.</summary>
        public static int Load(CefBrowser browser, CefFrame frame, string url, out string text)
        {
            text = string.Empty;
            var request = new CefRequest(url);
            var schemeName = url.Split(':')[0];
            var factory = CefRuntime.GetSchemeHandlerFactory(schemeName);
            if (factory != null) return LoadFromHandler(factory.Create(browser, frame, schemeName, request), request, out text);

            var requestHandler = browser.Client.GetRequestHandler();
            // Only Cancel stops the load here; ContinueAsync goes on at once and the callback is
            // never read, unlike CEF, which waits for that callback to continue or cancel the
            // request.
            if (requestHandler != null && requestHandler.OnBeforeResourceLoad(browser, frame, request, new CefRequestCallback()) == CefReturnValue.Cancel) return 0;
            var response = Send(browser, requestHandler, request);
            if (response == null) return 0;
            var disposition = response.Headers["Content-Disposition"];
            if (disposition != null && disposition.TrimStart().StartsWith("attachment", StringComparison.OrdinalIgnoreCase))
            {
                var name = Regex.Match(disposition, @"filename=""?([^"";]+)").Groups[1].Value;
                Download.Start(browser, response, url, name.Length > 0 ? name : Path.GetFileName(new Uri(url).LocalPath));
                return -1;
            }
            using (response)
            {
                var http = response as HttpWebResponse;
                var encoding = http != null && !string.IsNullOrEmpty(http.CharacterSet) ? Encoding.GetEncoding(http.CharacterSet) : Encoding.UTF8;
                using (var reader = new StreamReader(response.GetResponseStream(), encoding)) text = reader.ReadToEnd();
                return http != null ? (int)http.StatusCode : 200;
            }
        }

        /// <summary>Sends the request with its header map; a certificate that fails validation is accepted only when OnCertificateError continues.</summary>
        private static WebResponse Send(CefBrowser browser, CefRequestHandler requestHandler, CefRequest request)
        {
            var certificateAccepted = false;
            while (true)
            {
                var sslErrors = SslPolicyErrors.None;
                WebRequest web;
                try
                {
                    web = WebRequest.Create(request.Url);
                }
                catch (Exception e) when (e is NotSupportedException || e is UriFormatException)
                {
                    return null;
                }
                var headers = request.GetHeaderMap();
                foreach (string name in headers) web.Headers[name] = headers[name];
                var http = web as HttpWebRequest;
                if (http != null)
                {
                    http.CookieContainer = CefCookieManager.GetGlobal().Container;
                    http.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                    {
                        sslErrors = errors;
                        return errors == SslPolicyErrors.None || certificateAccepted;
                    };
                }
                try
                {
                    return Received(web.GetResponse());
                }
                catch (WebException e) when (e.Response != null)
                {
                    return Received(e.Response);
                }
                catch (WebException) when (sslErrors != SslPolicyErrors.None && !certificateAccepted && requestHandler != null)
                {
                    var callback = new CefRequestCallback();
                    var certError = sslErrors.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch) ? CefErrorCode.CertCommonNameInvalid
                        : sslErrors.HasFlag(SslPolicyErrors.RemoteCertificateChainErrors) ? CefErrorCode.CertAuthorityInvalid : CefErrorCode.CertInvalid;
                    if (!requestHandler.OnCertificateError(browser, certError, request.Url, new CefSslInfo(), callback) || !callback.Allowed) return null;
                    certificateAccepted = true;
                }
                catch (WebException)
                {
                    return null;
                }
            }
        }

        private static WebResponse Received(WebResponse response)
        {
            var http = response as HttpWebResponse;
            if (http != null) CefCookieManager.GetGlobal().Keep(http.Cookies);
            return response;
        }

        private static int LoadFromHandler(CefResourceHandler handler, CefRequest request, out string text)
        {
            text = string.Empty;
            var callback = new CefCallback();
            // The callback must already be continued when ProcessRequest returns; a handler that
            // continues it later gets 0 here, while CEF waits for that later call.
            if (handler == null || !handler.ProcessRequest(request, callback) || !callback.Continued) return 0;
            var response = new CefResponse();
            long length;
            string redirectUrl;
            // The length and redirectUrl the handler gives are ignored here, unlike CEF, which
            // follows a non-empty redirectUrl to the new address.
            handler.GetResponseHeaders(response, out length, out redirectUrl);
            using (var body = new MemoryStream())
            {
                int bytesRead;
                while (handler.ReadResponse(body, 4096, out bytesRead, callback) && bytesRead > 0) { }
                text = Encoding.UTF8.GetString(body.ToArray());
            }
            return response.Status;
        }
    }
}
