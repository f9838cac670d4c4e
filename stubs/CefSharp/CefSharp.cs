// Stand-in for CefSharp (Chromium embedded; not served by any registry): the scheme registry, the
// resource-handler contract the program's SchemeHandler implements, and ResourceHandler.
using System;
using System.Collections.Generic;
using System.IO;

namespace CefSharp
{
    // 进程内的浏览器环境：记下 Initialize 时登记的自定义协议
    public static class Cef
    {
        private static readonly Dictionary<string, ISchemeHandlerFactory> schemes =
            new Dictionary<string, ISchemeHandlerFactory>(StringComparer.OrdinalIgnoreCase);

        public static bool Initialize(CefSettings settings)
        {
            lock (schemes)
            {
                foreach (var scheme in settings.CefCustomSchemes)
                {
                    schemes[scheme.SchemeName] = scheme.SchemeHandlerFactory;
                }
            }
            return true;
        }

        // 协议的处理工厂；未登记时为 null
        internal static ISchemeHandlerFactory FactoryOf(string schemeName)
        {
            lock (schemes)
            {
                ISchemeHandlerFactory factory;
                return schemes.TryGetValue(schemeName, out factory) ? factory : null;
            }
        }
    }

    public class CefSettings
    {
        public List<CefCustomScheme> CefCustomSchemes { get; } = new List<CefCustomScheme>();

        public void RegisterScheme(CefCustomScheme scheme)
        {
            CefCustomSchemes.Add(scheme);
        }
    }

    public class CefCustomScheme
    {
        public string SchemeName { get; set; }
        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }

    public interface ISchemeHandlerFactory
    {
        IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request);
    }

    // 一次请求的处理者：ProcessRequest 接下请求并在就绪时 Continue，随后读响应头与正文
    public interface IResourceHandler : IDisposable
    {
        bool ProcessRequest(IRequest request, ICallback callback);
        void GetResponseHeaders(IResponse response, out long responseLength, out string redirectUrl);
        bool ReadResponse(Stream dataOut, out int bytesRead, ICallback callback);
        void Cancel();
    }

    public interface IRequest
    {
        string Url { get; }
    }

    public interface IResponse
    {
        int StatusCode { set; }
        string StatusText { set; }
        string MimeType { set; }
    }

    public interface ICallback : IDisposable
    {
        void Continue();
    }

    public interface IBrowser
    {
    }

    public interface IFrame
    {
    }

    // 只出现在处理者的 CanGetCookie/CanSetCookie 里；这里不保存 Cookie
    public class Cookie
    {
    }

    // 右键菜单的条目，处理者可删去
    public interface IMenuModel
    {
        int Count { get; }
        bool Clear();
        bool RemoveAt(int index);
    }

    // 右键菜单弹出前被问到，可改动菜单条目；条目删光则不弹出
    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IBrowser browser, IFrame frame, IMenuModel model);
    }

    // 页面脚本看不到的成员
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class JavascriptIgnoreAttribute : Attribute
    {
    }

    // 把一个文件（相对工作目录）作为响应送出；文件不存在时拒绝请求
    public class ResourceHandler : IResourceHandler
    {
        private readonly string fileName;
        private readonly string mimeType;
        private MemoryStream stream;

        private ResourceHandler(string fileName, string mimeType)
        {
            this.fileName = fileName;
            this.mimeType = mimeType;
        }

        public static ResourceHandler FromFileName(string fileName, string fileExtension)
        {
            return new ResourceHandler(fileName, GetMimeType(fileExtension ?? Path.GetExtension(fileName)));
        }

        // 扩展名（带不带点均可）对应的 MIME 类型，不认识的为 application/octet-stream
        public static string GetMimeType(string extension)
        {
            return System.Web.MimeMapping.GetMimeMapping("." + (extension ?? "").TrimStart('.'));
        }

        public bool ProcessRequest(IRequest request, ICallback callback)
        {
            using (callback)
            {
                if (!File.Exists(fileName))
                {
                    return false;
                }
                stream = new MemoryStream(File.ReadAllBytes(fileName));
                callback.Continue();
                return true;
            }
        }

        public void GetResponseHeaders(IResponse response, out long responseLength, out string redirectUrl)
        {
            responseLength = stream.Length;
            redirectUrl = null;
            response.StatusCode = 200;
            response.StatusText = "OK";
            response.MimeType = mimeType;
        }

        public bool ReadResponse(Stream dataOut, out int bytesRead, ICallback callback)
        {
            callback.Dispose();
            var buffer = new byte[Math.Min(dataOut.Length - dataOut.Position, stream.Length - stream.Position)];
            bytesRead = stream.Read(buffer, 0, buffer.Length);
            dataOut.Write(buffer, 0, bytesRead);
            return bytesRead > 0;
        }

        public void Cancel()
        {
        }

        public void Dispose()
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }
}
