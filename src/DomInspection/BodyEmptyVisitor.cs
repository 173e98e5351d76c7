/*
 * Records in a shared static flag whether the visited document's body has no text.
 */
using Xilium.CefGlue;

namespace DomInspection
{
	class BodyEmptyVisitor : CefDomVisitor
	{
		public static bool IsBodyEmpty = false;
		protected override void Visit(CefDomDocument document)
		{
			BodyEmptyVisitor.IsBodyEmpty = string.IsNullOrEmpty(document.Body.InnerText);
		}
	}

}
