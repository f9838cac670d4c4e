/*
 * Chooses the resource handler for each request on the custom scheme. A jalrolin request whose URL
 * ends in CefSharp.Core.xml is answered from that file; every other request goes to a new
 * SchemeHandler.
 */
using System;

using CefSharp;

namespace MELLETRA.SchemeHandler
{
    public class SchemeHandlerFactory : ISchemeHandlerFactory
    {
        /// <summary>
        /// Gets the name of the scheme.
        /// </summary>
        /// <value>The name of the scheme.</value>
        public const string SchemeName = "jalrolin";
        public const string SchemeNameTest = "test";
        public IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
        {
            // The scheme name must match exactly, but the file-name check ignores case, so a URL
            // ending in "/CEFSHARP.CORE.XML" also matches.
            if (schemeName == SchemeName && request.Url.EndsWith("CefSharp.Core.xml", StringComparison.OrdinalIgnoreCase))
            {
                return ResourceHandler.FromFileName("CefSharp.Core.xml", ".xml");
            }
            return new SchemeHandler();
        }
    }
}
