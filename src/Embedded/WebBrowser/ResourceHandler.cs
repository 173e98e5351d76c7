namespace Embedded.WebBrowser
{
    using System;
    using System.IO;
    using Xilium.CefGlue;

    /// <summary>
    /// Answers resource://PATH with the file PATH under the application's base folder, and 404
    /// when there is no such file.
    /// </summary>
    public class ResourceHandler : CefResourceHandler
    {
        private const string Prefix = "resource://";
        private byte[] data;
        private int position;
        private string mimeType;

        protected override bool ProcessRequest(CefRequest request, CefCallback callback)
        {
            var path = Uri.UnescapeDataString(request.Url.Substring(Prefix.Length).Split('?', '#')[0]).TrimStart('/');
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            if (File.Exists(file))
            {
                data = File.ReadAllBytes(file);
                mimeType = CefRuntime.GetMimeType(Path.GetExtension(file)) ?? "application/octet-stream";
            }
            callback.Continue();
            return true;
        }

        protected override void GetResponseHeaders(CefResponse response, out long responseLength, out string redirectUrl)
        {
            redirectUrl = null;
            if (data == null)
            {
                response.Status = 404;
                response.StatusText = "Not Found";
                responseLength = 0;
                return;
            }
            response.Status = 200;
            response.StatusText = "OK";
            response.MimeType = mimeType;
            responseLength = data.Length;
        }

        protected override bool ReadResponse(Stream response, int bytesToRead, out int bytesRead, CefCallback callback)
        {
            // Each call copies at most bytesToRead; returning false ends the response, at once
            // when there is no file.
            bytesRead = data == null ? 0 : Math.Min(bytesToRead, data.Length - position);
            if (bytesRead > 0)
            {
                response.Write(data, position, bytesRead);
                position += bytesRead;
            }
            return bytesRead > 0;
        }
    }
}
