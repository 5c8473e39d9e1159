using System;
using System.Collections;
using System.Text;
using EVDEVAN.gui;
using EVDEVAN.windows.X32;

namespace EVDEVAN.win
{
	/// <summary>
	/// A step on desktop windows, found by their properties "class" and "text".
	/// </summary>
	public class action : auto.action
	{
		public action(string action_name, ArrayList elements, ArrayList parameters, int sleep_time, string readystate)
			: base(action_name, elements, parameters, sleep_time, readystate)
		{
		}

		protected override object find_in(object container, element elem)
		{
			var hwnd = X32.User.FindWindowEx(container == null ? IntPtr.Zero : (IntPtr)container, IntPtr.Zero, elem.get_property("class"), elem.get_property("text"));
			return hwnd == IntPtr.Zero ? null : (object)hwnd;
		}

		protected override void click(object found)
		{
			X32.User.SendMessage((IntPtr)found, X32.User.BM_CLICK, IntPtr.Zero, IntPtr.Zero);
		}

		protected override void set_text(object found, string text)
		{
			X32.User.SendMessage((IntPtr)found, X32.User.WM_SETTEXT, IntPtr.Zero, text);
		}

		protected override string get_text(object found)
		{
			var text = new StringBuilder(4096);
			X32.User.SendMessage((IntPtr)found, X32.User.WM_GETTEXT, (IntPtr)text.Capacity, text);
			return text.ToString();
		}
	}
}
