/*
 * Lists browser engines; Chrome is its only member.
 */
namespace TORREBEX.WebBrowser
{
	internal enum WebBrowserType
	{
		Chrome
	}
}
