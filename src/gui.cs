using System.Collections;

namespace EVDEVAN.gui
{
	public class property
	{
		public string key;
		public string value;
		// Only the properties that identify the element are matched when it is looked for.
		public bool identify;

		public property(string key, string value, bool identify)
		{
			this.key = key;
			this.value = value;
			this.identify = identify;
		}
	}

	public class element
	{
		public string key;
		public string runtime;
		public ArrayList props;
		// The element this one is looked for inside; null for the top.
		public element parent;

		public element(string key, string runtime, ArrayList props)
		{
			this.key = key;
			this.runtime = runtime;
			this.props = props;
		}

		public bool check_runtime(string name)
		{
			return runtime == name;
		}

		/// <summary>
		/// The value of the identifying property named key, or null.
		/// </summary>
		public string get_property(string key)
		{
			foreach(property prop in props)
			{
				if(prop.identify && prop.key == key)
					return prop.value;
			}
			return null;
		}

		/// <summary>
		/// Makes the element whose key is this one's property "parent" its parent.
		/// </summary>
		public void update_ref_object(ArrayList elements)
		{
			var parent_key = get_property("parent");
			foreach(element elem in elements)
			{
				if(elem.key == parent_key)
					parent = elem;
			}
		}
	}
}
