using System.Collections;
using EVDEVAN.gui;

namespace EVDEVAN.ie
{
	/// <summary>
	/// A step on the pages open in Internet Explorer whose readyState is the one asked for.
	/// </summary>
	public class action : auto.action
	{
		public action(string action_name, ArrayList elements, ArrayList parameters, int sleep_time, string readystate)
			: base(action_name, elements, parameters, sleep_time, readystate)
		{
		}

		protected override object find_in(object container, element elem)
		{
			if(container != null)
				return first((mshtml.IHTMLElementCollection)((mshtml.IHTMLElement)container).all, elem);

			foreach(SHDocVw.InternetExplorer window in new SHDocVw.ShellWindows())
			{
				var doc = window.Document as mshtml.IHTMLDocument2;
				object found;
				if(doc != null && doc.readyState == readystate && (found = first(doc.all, elem)) != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// The first of all whose attributes equal the element's identifying properties, "parent" aside.
		/// </summary>
		private static object first(mshtml.IHTMLElementCollection all, element elem)
		{
			foreach(mshtml.IHTMLElement item in all)
			{
				var matches = true;
				foreach(property prop in elem.props)
				{
					if(prop.identify && prop.key != "parent" && item.getAttribute(prop.key) as string != prop.value)
						matches = false;
				}
				if(matches)
					return item;
			}
			return null;
		}

		protected override void click(object found)
		{
			((mshtml.IHTMLElement)found).click();
		}

		protected override void set_text(object found, string text)
		{
			((mshtml.IHTMLElement)found).setAttribute("value", text);
		}

		protected override string get_text(object found)
		{
			return ((mshtml.IHTMLElement)found).innerText;
		}
	}
}
