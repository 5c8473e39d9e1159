using System;
using System.Collections;
using System.Threading;
using EVDEVAN.gui;

namespace EVDEVAN.auto
{
	public enum test_status { Pass, Fail }

	public enum error_code { None, ObjectNotFound, ActionNotSupported, ProgramFunction }

	public class result
	{
		public test_status test_result;
		public error_code error_code;
		public string message;

		public result(test_status test_result, error_code error_code, string message)
		{
			this.test_result = test_result;
			this.error_code = error_code;
			this.message = message;
		}
	}

	/// <summary>
	/// One step on obj0: waits until it is found, then clicks it, sets its text to paramter0 or gets
	/// its text into returns. Each runtime says how it finds an element and acts on it.
	/// </summary>
	public abstract class action
	{
		public result run_result;
		public ArrayList returns = new ArrayList();
		public int sleep_time;
		protected string action_name;
		protected ArrayList elements;
		protected ArrayList parameters;
		protected string readystate;

		protected action(string action_name, ArrayList elements, ArrayList parameters, int sleep_time, string readystate)
		{
			this.action_name = action_name;
			this.elements = elements;
			this.parameters = parameters;
			this.sleep_time = sleep_time;
			this.readystate = readystate;
		}

		public void run_as_thread()
		{
			try
			{
				var elem = (element)elements[0];
				var start_dt = DateTime.Now;
				var found = find(elem);
				while(found == null && (DateTime.Now - start_dt).TotalMilliseconds < sleep_time)
				{
					Thread.Sleep(10);
					found = find(elem);
				}

				if(found == null)
					run_result = new result(test_status.Fail, error_code.ObjectNotFound, "element " + elem.key + " not found");
				else if(action_name == "click")
					click(found);
				else if(action_name == "set_text")
					set_text(found, (string)parameters[0]);
				else if(action_name == "get_text")
					returns.Add(get_text(found));
				else
					run_result = new result(test_status.Fail, error_code.ActionNotSupported, "action " + action_name + " not supported");

				if(run_result == null)
					run_result = new result(test_status.Pass, error_code.None, action_name + " done");
			}
			catch(Exception ex)
			{
				run_result = new result(test_status.Fail, error_code.ProgramFunction, ex.Message);
			}
		}

		/// <summary>
		/// The element inside its parent, found first the same way, or at the top; null when not found.
		/// </summary>
		private object find(element elem)
		{
			object container = null;
			if(elem.parent != null && (container = find(elem.parent)) == null)
				return null;
			return find_in(container, elem);
		}

		protected abstract object find_in(object container, element elem);

		protected abstract void click(object found);

		protected abstract void set_text(object found, string text);

		protected abstract string get_text(object found);
	}
}
