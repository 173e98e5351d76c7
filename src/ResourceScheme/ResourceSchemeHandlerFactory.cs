/*
 * Gives each scheme request its own new resource handler and ignores every argument.
 */
using Xilium.CefGlue;

namespace ResourceScheme
{
sealed class ResourceSchemeHandlerFactory : CefSchemeHandlerFactory
{
protected override CefResourceHandler Create(CefBrowser browser, CefFrame frame, string schemeName, CefRequest request)
{
return new Embedded.WebBrowser.ResourceHandler();
}
}
}
