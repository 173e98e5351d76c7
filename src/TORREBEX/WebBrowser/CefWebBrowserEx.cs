/*
 * A WinForms panel that hosts a CefWebBrowser child and exposes it as IWebBrowser. StartUrl and
 * BackColor are forwarded to the child, and SetBrowserType builds the child, so the constructor
 * sets StartUrl first. The panel also turns Win32 key state and a key message's wParam and lParam
 * into CefEventFlags, and on WM_PARENTNOTIFY it sends a message to the owning form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Native;
using Xilium.CefGlue;

namespace TORREBEX.WebBrowser
{
	/// <summary>
	///     Webbroser Controller
	/// </summary>
	public class CefWebBrowserEx : System.Windows.Forms.Panel
	{
		private const int WM_PARENTNOTIFY = 0x0210;
		private const int KF_EXTENDED = 0x0100;

		private string startUrl = string.Empty;

		private WebBrowserType webBrowserType = WebBrowserType.Chrome;
		private IWebBrowser webbrowser;

		private CefWebBrowser chromebrowser;

		public string StartUrl
		{
			get
			{
				return this.startUrl;
			}
			set
			{
				this.startUrl = value;
				//对于实现类的操作
				if(null != this.webbrowser)
				{
					// Forwards the value to an existing child; before a child exists the value is
					// only stored, and SetBrowserType copies it later.
					this.webbrowser.StartUrl = value;
				}
			}
		}

		internal WebBrowserType GetBrowserType()
		{
			return this.webBrowserType;
		}

		internal void SetBrowserType( WebBrowserType value )
		{
			//存在实例化的对象，且相同的类型，则不重复实例化
			if( this.webBrowserType == value && this.webbrowser != null )
				return;

			this.webBrowserType = value;
			//销毁之前的,重新创建一个
			this.Controls.Clear();
			if( this.webBrowserType == WebBrowserType.Chrome )
			{
				CefWebBrowser browser = new CefWebBrowser();
				//传递参数
				browser.StartUrl = this.StartUrl;
				browser.Dock = System.Windows.Forms.DockStyle.Fill;
				this.Controls.Add( browser );
				this.webbrowser = browser;
				chromebrowser = browser;
			}
		}

		public IWebBrowser Browser
		{
			get
			{
				return this.webbrowser;
			}
		}

		public Color BackColor
		{
			get
			{
				// In Chrome mode the color comes from the child browser; the setter updates both
				// the child and the panel itself.
				if( this.webBrowserType == WebBrowserType.Chrome )
				{
					return this.chromebrowser.BackColor;
				}

				return base.BackColor;
			}
			set
			{
				if( this.webBrowserType == WebBrowserType.Chrome )
				{
					this.chromebrowser.BackColor = value;
				}
				base.BackColor = value;
			}
		}
		#region CTor

		public CefWebBrowserEx( string url )
		{
			// StartUrl must be set before SetBrowserType so that the new CefWebBrowser receives
			// it.
			this.StartUrl = url;
			this.SetBrowserType( WebBrowserType.Chrome );
			this.Dock = System.Windows.Forms.DockStyle.Fill;
		} 
		#endregion

		private CefEventFlags GetKeyboardModifiers( ref Message m )
		{
			// Shift, Control and Alt count when their key-state high bit is set, and NumLock and
			// CapsLock count when their toggle bit is set.
			CefEventFlags modifiers = 0;

			if( ModifierKeyPressed( Keys.Shift ) )
				modifiers |= CefEventFlags.ShiftDown;
			if( ModifierKeyPressed( Keys.Control ) )
				modifiers |= CefEventFlags.ControlDown;
			if( ModifierKeyPressed( Keys.Menu ) )
				modifiers |= CefEventFlags.AltDown;
			if( IsKeyToggled( Keys.NumLock ) )
				modifiers |=  CefEventFlags.NumLockOn;
			if( IsKeyToggled( Keys.CapsLock ) )
				modifiers |= CefEventFlags.CapsLockOn;

			//Detect extended keys
			var key = (Keys)m.WParam;
			switch( key )
			{
				case Keys.Return:
					// Tests the 0x0100 bit after shifting lParam right by 48 bits; Return gets
					// IsKeyPad when that bit is set.
					if( ( ( m.LParam.ToInt64() >> 48 ) & KF_EXTENDED ) != 0 )
					{
						modifiers |= CefEventFlags.IsKeyPad;
					}
					break;

				case Keys.Insert:
				case Keys.Delete:
				case Keys.Home:
				case Keys.End:
				case Keys.Prior:
				case Keys.Next:
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
					// For these navigation keys IsKeyPad is set when the tested bit is clear, the
					// reverse of the Return case.
					if( ( ( m.LParam.ToInt64() >> 48 ) & KF_EXTENDED ) == 0 )
					{
						modifiers |= CefEventFlags.IsKeyPad;
					}
					break;

				case Keys.NumLock:
				case Keys.NumPad0:
				case Keys.NumPad1:
				case Keys.NumPad2:
				case Keys.NumPad3:
				case Keys.NumPad4:
				case Keys.NumPad5:
				case Keys.NumPad6:
				case Keys.NumPad7:
				case Keys.NumPad8:
				case Keys.NumPad9:
				case Keys.Divide:
				case Keys.Multiply:
				case Keys.Subtract:
				case Keys.Add:
				case Keys.Decimal:
				case Keys.Clear:
					modifiers |= CefEventFlags.IsKeyPad;
					break;

				// The side is read from the side-specific virtual key: if LShiftKey is down the
				// flag is IsLeft, and otherwise IsRight is set.
				case Keys.Shift:
					if( ModifierKeyPressed( Keys.LShiftKey ) )
						modifiers |= CefEventFlags.IsLeft;
					else
						modifiers |= CefEventFlags.IsRight;
					break;

				case Keys.Control:
					if( ModifierKeyPressed( Keys.LControlKey ) )
						modifiers |= CefEventFlags.IsLeft;
					else
						modifiers |= CefEventFlags.IsRight;
					break;

				case Keys.Alt:
					if( ModifierKeyPressed( Keys.LMenu ) )
						modifiers |= CefEventFlags.IsLeft;
					else
						modifiers |= CefEventFlags.IsRight;
					break;

				case Keys.LWin:
					modifiers |= CefEventFlags.IsLeft;
					break;

				case Keys.RWin:
					modifiers |= CefEventFlags.IsRight;
					break;
			}

			return modifiers;
		}

		/// <summary>
		/// Marks Fill as the designer default, matching the Dock value the constructor sets.
		/// </summary>
		[DefaultValue( typeof( DockStyle ), "Fill" )]
		public override DockStyle Dock
		{
			get
			{
				return base.Dock;
			}
			set
			{
				base.Dock = value;
			}
		}

		private bool ModifierKeyPressed( System.Windows.Forms.Keys key )
		{
			// GetKeyState sets its high bit (0x8000) while the key is held down.
			return ( ( Input.GetKeyState( (int)key ) & 0x8000 ) != 0 );
		}

		private bool IsKeyToggled( Keys key )
		{
			// The low bit (0x0001) reports the toggle state of keys such as NumLock and CapsLock.
			return ( Input.GetKeyState( (int)key ) & 0x0001 ) == 0x0001;
		}

		protected override void WndProc( ref Message m )
		{
			if( m.Msg == WM_PARENTNOTIFY )
			{
				var form = this.FindForm();
				if( null != form )
				{
					// Sends message 0x0500 with zero parameters to the owning form, if there is
					// one; the base WndProc still handles every message afterwards.
					Input.SendMessage( form.Handle, 0x0500, 0u, 0u );
				}
			}
			base.WndProc( ref m );
		}
	}
}
