using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace EVDEVAN.windows
{
	public class io
	{
		/// <summary>
		/// The whole text of the file, or null when there is no such file.
		/// </summary>
		public static string read_file(string path)
		{
			return File.Exists(path) ? File.ReadAllText(path) : null;
		}

		public static void write_text_file(string text, string path)
		{
			File.WriteAllText(path, text);
		}
	}
}

namespace EVDEVAN.windows.X32
{
	public class X32
	{
		/// <summary>
		/// The calls into user32.dll.
		/// </summary>
		public static class User
		{
			public const uint WM_SETTEXT = 0x000C;
			public const uint WM_GETTEXT = 0x000D;
			public const uint BM_CLICK = 0x00F5;

			[DllImport("user32.dll", CharSet = CharSet.Auto)]
			public static extern IntPtr FindWindowEx(IntPtr parent, IntPtr child_after, string class_name, string window_text);

			[DllImport("user32.dll", CharSet = CharSet.Auto)]
			public static extern IntPtr SendMessage(IntPtr hwnd, uint msg, IntPtr wparam, IntPtr lparam);

			[DllImport("user32.dll", CharSet = CharSet.Auto)]
			public static extern IntPtr SendMessage(IntPtr hwnd, uint msg, IntPtr wparam, string lparam);

			[DllImport("user32.dll", CharSet = CharSet.Auto)]
			public static extern IntPtr SendMessage(IntPtr hwnd, uint msg, IntPtr wparam, StringBuilder lparam);

			/// <summary>
			/// Turns the display on: SC_MONITORPOWER (-1, on) as WM_SYSCOMMAND to every top window.
			/// </summary>
			public static void AwakeWindows()
			{
				SendMessage((IntPtr)0xFFFF, 0x0112, (IntPtr)0xF170, (IntPtr)(-1));
			}
		}
	}
}
