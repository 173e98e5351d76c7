/*
 * Reads the embedded cef_errorpage.html anew on each get; a missing resource gives a null stream,
 * on which StreamReader throws.
 */
using System.IO;
using System.Reflection;

namespace TORREBEX.WebBrowser.Properties
{
	/// <summary>
	/// The pages embedded in the library
	/// </summary>
	internal static class Resource
	{
		internal static string cef_errorpage
		{
			get
			{
				using( var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream( "cef_errorpage.html" ) )
				using( var reader = new StreamReader( stream ) )
				{
					return reader.ReadToEnd();
				}
			}
		}
	}
}
