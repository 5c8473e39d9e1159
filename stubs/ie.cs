// Stand-in for the Internet Explorer interop (SHDocVw, mshtml), for machines without IE or COM: the
// real names and member shapes, only the members the client calls. Each *.html file in the folder
// named by IE_WINDOWS is one open window showing that XHTML page.
using System.Collections;
using System.IO;
using System.Xml;

namespace SHDocVw
{
	public class ShellWindows : IEnumerable
	{
		public IEnumerator GetEnumerator()
		{
			var paths = Directory.GetFiles(System.Environment.GetEnvironmentVariable("IE_WINDOWS"), "*.html");
			System.Array.Sort(paths);
			foreach(var path in paths)
				yield return new InternetExplorer { Document = new mshtml.IHTMLDocument2(path) };
		}
	}

	public class InternetExplorer
	{
		public object Document { get; set; }
	}
}

namespace mshtml
{
	public class IHTMLDocument2
	{
		public IHTMLDocument2(string path)
		{
			var page = new XmlDocument();
			page.Load(path);
			all = new IHTMLElementCollection(page.DocumentElement.SelectNodes("descendant-or-self::*"), path);
		}

		public string readyState { get { return "complete"; } }

		public IHTMLElementCollection all { get; }
	}

	public class IHTMLElementCollection : IEnumerable
	{
		private XmlNodeList nodes;
		private string path;

		public IHTMLElementCollection(XmlNodeList nodes, string path)
		{
			this.nodes = nodes;
			this.path = path;
		}

		public IEnumerator GetEnumerator()
		{
			foreach(XmlElement node in nodes)
				yield return new IHTMLElement(node, path);
		}
	}

	public class IHTMLElement
	{
		private XmlElement node;
		// The file of the window that shows the page.
		private string path;

		public IHTMLElement(XmlElement node, string path)
		{
			this.node = node;
			this.path = path;
		}

		public object getAttribute(string strAttributeName, int lFlags = 0)
		{
			return node.HasAttribute(strAttributeName) ? node.GetAttribute(strAttributeName) : null;
		}

		public void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1)
		{
			node.SetAttribute(strAttributeName, AttributeValue + "");
			node.OwnerDocument.Save(path);
		}

		// Following a link shows the linked page in this window: its file is copied over the window's.
		public void click()
		{
			if(node.HasAttribute("href"))
				File.Copy(Path.Combine(Path.GetDirectoryName(path), node.GetAttribute("href")), path, true);
		}

		public string innerText { get { return node.InnerText; } }

		public object all { get { return new IHTMLElementCollection(node.SelectNodes("descendant::*"), path); } }
	}
}
