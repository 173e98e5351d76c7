using Xilium.CefGlue;

namespace TORREBEX.WebBrowser
{
	/// <summary>
	/// Hands the browser that CEF creates to its control.
	/// </summary>
	internal class WebLifeSpanHandler : CefLifeSpanHandler
	{
		private readonly CefWebBrowser owner;

		public WebLifeSpanHandler( CefWebBrowser owner )
		{
			this.owner = owner;
		}

		protected override void OnAfterCreated( CefBrowser browser )
		{
			this.owner.OnBrowserCreated( browser );
			base.OnAfterCreated( browser );
		}
	}
}
