using System;
using System.Collections;
using System.IO;
using EVDEVAN.windows;
using EVDEVAN.gui;
using System.Windows.Forms;
using EVDEVAN.auto;
using EVDEVAN.windows.X32;
using EVDEVAN.win;
using System.Threading;

namespace evdevan.auto.ie.app
{
	class client
	{
		private static string exec_folder_path;
		
		[STAThread]
		private static void Main(string[] args)
		{
			X32.User.AwakeWindows();

			if(args != null  && args.Length > 0 && args[0] != null)
			{
				exec_folder_path = args[0];
			}

			// With no folder argument, the program exits without writing any result files.
			if(exec_folder_path == null || exec_folder_path.Length == 0)
				return;

			var action_path = exec_folder_path + @"\action";

			var exec_element_content = io.read_file(action_path);
			// Without an action file nothing runs and no result files are written.
			if(exec_element_content == null)
				return;

			var elems_arr_list = new ArrayList();
			
			var elem_idx = 0;
			// Elements are read as obj0, obj1, ... and reading stops at the first index whose key
			// file is missing or empty, so a gap drops every later element.
			while(true)
			{
				var path_of_key = exec_folder_path+@"\obj"+elem_idx+"_key";
				var path_of_runtime = exec_folder_path+@"\obj"+elem_idx+"_runtime";
				
				var key_content = io.read_file(path_of_key);
				var runtime_content = io.read_file(path_of_runtime);	

				if(key_content != null && key_content.Length > 0)	
				{
					var prop_arr_list = new ArrayList();
					string prop_key = null;
					
					var prop_idx = 0;
					// Properties of an element stop at the first missing or empty prop key; a
					// missing value file still adds the property.
					while(true)
					{
						var path_of_prop_key = exec_folder_path+@"\obj"+elem_idx+"_prop"+prop_idx+"_key";
						prop_key = io.read_file(path_of_prop_key);
						
						if(prop_key == null || prop_key.Length == 0)
							break;
						
						var path_of_prop_value = exec_folder_path+@"\obj"+elem_idx+"_prop"+prop_idx+"_value";
						var prop_value = io.read_file(path_of_prop_value);
						
						var prop = new property(prop_key, prop_value , true);						
						
						prop_arr_list.Add(prop);
						
						prop_idx++;
					}
					
					var elem_obj = new EVDEVAN.gui.element(key_content, runtime_content, prop_arr_list);
					
					elems_arr_list.Add(elem_obj);
					elem_idx++;
				}
				else
				{
					break;
				}
			}
			
			// Cross-references between elements are resolved only when there are at least two, and
			// only after every element has been read.
			if(elems_arr_list != null && elems_arr_list.Count > 1)
			{
				foreach(EVDEVAN.gui.element elem in elems_arr_list)
				{
					elem.update_ref_object(elems_arr_list);
				}	
			}
			
			var parameter_arr_list = new System.Collections.ArrayList();
			
			var parm_idx = 0;
			string parameter_path = null;
			
			// Parameters stop at the first missing file, but an empty parameter file is kept as an
			// empty string.
			while(true)
			{
				parameter_path = exec_folder_path+@"\paramter"+parm_idx;
				var parameter_content = io.read_file(parameter_path);
				if(parameter_content != null)
				{
					parameter_arr_list.Add(parameter_content);
					parm_idx++;
				}
				else
				{
					break;
				}
			}
			
			var sleep_time_ms = 15;
			
			var sleep_time_path = exec_folder_path + @"\timeout";
			var sleep_time_content = io.read_file(sleep_time_path);
			// A timeout that does not parse as an integer is ignored and the 15 ms default stays.
			if(sleep_time_content != null && sleep_time_content.Length > 0)
			{
				try
				{
					sleep_time_ms = Convert.ToInt32(sleep_time_content);
				}
				catch(Exception)
				{
					
				}
			}
			
			var readystate = "complete"; // default value "complete"
			var readystate_path = exec_folder_path + @"\readystate";
			var readystate_content = io.read_file(readystate_path);
			if(readystate_content != null && readystate_content.Length > 0)
			{
				readystate = readystate_content;
			}

			// The first element's runtime decides the mode for the whole run: "win" selects
			// desktop windows, anything else, including no elements, selects the browser.
			if(elems_arr_list != null && elems_arr_list.Count > 0 && ((EVDEVAN.gui.element)elems_arr_list[0]).check_runtime("win"))
			{
				var win_action = new EVDEVAN.win.action(exec_element_content, elems_arr_list, parameter_arr_list, sleep_time_ms, readystate);

				EVDEVAN.auto.result exec_res = null;
				
				var th_win_action = new System.Threading.Thread(new ThreadStart(win_action.run_as_thread));
						
				try
				{
					// The worker thread runs in a single-threaded apartment, the same as Main,
					// before it is started; SetApartmentState has to be called before Start.
					th_win_action.SetApartmentState(ApartmentState.STA);
					
					th_win_action.Start();
				}
				catch(Exception ex)
				{
					// Both text and Data entries of the start failure go into the message, since
					// the result files are the only output the caller reads.
					var ex_msg = "ralvolor exception on thread execution : " + ex.Message + " -- root cause: " + ex.InnerException + " -- source : " + ex.Source + " -- StackTrace : " + ex.StackTrace + " - Target Site : " + ex.TargetSite;
					if(ex.Data != null)
					{
						ex_msg = ex_msg + " -- Extra info: ";
						foreach(System.Collections.DictionaryEntry ex_entry in ex.Data)
						{
							ex_msg =  ex_msg + " The key is '{" + ex_entry.Key + "}' and the value is: {" + ex_entry.Value + "}, ";
						}
					}

					exec_res = new EVDEVAN.auto.result(EVDEVAN.auto.test_status.Fail, EVDEVAN.auto.error_code.ProgramFunction, ex_msg);
				}

				var exec_start_dt = DateTime.Now;
				while(exec_res == null)
				{
					exec_res = win_action.run_result;
					
					if(exec_res != null)
					{
						if(win_action.sleep_time <= 0)
						{
							break;
						}
						
						// Once a result appears, the runner's own sleep_time is waited out before
						// results are written, so a positive value delays the output files by that
						// many milliseconds.
						System.Threading.Thread.Sleep(win_action.sleep_time);
						
						break;
					}
					
					// The wait is the page timeout plus 120000 ms (15 * 1000 * 8); with the
					// default 15 ms timeout the loop gives up after about 120015 ms and a Fail
					// result is written.
					if((DateTime.Now - exec_start_dt).TotalMilliseconds > (sleep_time_ms + (15 * 1000 * 8)))
						break;
					
					System.Threading.Thread.Sleep(10);
				}

				if(exec_res == null)
				{
					exec_res = new EVDEVAN.auto.result(EVDEVAN.auto.test_status.Fail, EVDEVAN.auto.error_code.ProgramFunction, "ralvolor not respond after execution (detect on ralvolor execute running thread)");
				}
				
				write_result(exec_res, win_action.returns);
				
				// Join comes after write_result, so results are on disk even if the worker thread
				// keeps running past the wait limit; the process still only exits once that thread
				// ends.
				th_win_action.Join();
				
				return;
				
			}
			else
			{
				var ie_action = new EVDEVAN.ie.action(exec_element_content, elems_arr_list, parameter_arr_list, sleep_time_ms , readystate);
				
				EVDEVAN.auto.result exec_res = null;
				// start of thread code
				var th_ie_action = new System.Threading.Thread(new ThreadStart(ie_action.run_as_thread));
						
				try
				{
					th_ie_action.SetApartmentState(ApartmentState.STA);
					
					th_ie_action.Start();
				}
				catch(Exception ex)
				{
					var ex_msg = "ralvolor exception on thread execution : " + ex.Message + " -- root cause: " + ex.InnerException + " -- source : " + ex.Source + " -- StackTrace : " + ex.StackTrace + " - Target Site : " + ex.TargetSite;
					if(ex.Data != null)
					{
						ex_msg = ex_msg + " -- Extra info: ";
						foreach(System.Collections.DictionaryEntry ex_entry in ex.Data)
						{
							ex_msg =  ex_msg + " The key is '{" + ex_entry.Key + "}' and the value is: {" + ex_entry.Value + "}, ";
						}
					}

					exec_res = new EVDEVAN.auto.result(EVDEVAN.auto.test_status.Fail, EVDEVAN.auto.error_code.ProgramFunction, ex_msg);
				}

				var exec_start_dt = DateTime.Now;
				while(exec_res == null)
				{
					exec_res = ie_action.run_result;
					
					if(exec_res != null)
					{
						if(ie_action.sleep_time <= 0)
						{
							break;
						}
						
						System.Threading.Thread.Sleep(ie_action.sleep_time);
						
						break;
					}
					
					if((DateTime.Now - exec_start_dt).TotalMilliseconds > (sleep_time_ms + (15 * 1000 * 8)))
						break;
					
					System.Threading.Thread.Sleep(10);
				}

				if(exec_res == null)
				{
					exec_res = new EVDEVAN.auto.result(EVDEVAN.auto.test_status.Fail, EVDEVAN.auto.error_code.ProgramFunction, "ralvolor not respond after execution (detect on ralvolor execute running thread)");
				}
				
				write_result(exec_res, ie_action.returns);
				
				th_ie_action.Join();
			}
		}//main
		
		
		/// <summary>
		/// Writes one file per result field into the instruction folder; returns become return0,
		/// return1, ... in list order.
		/// </summary>
		private static void write_result(EVDEVAN.auto.result exec_res, System.Collections.ArrayList returns)
		{
			var resultStatusPath = Path.Combine(exec_folder_path, "result_status");
			var resultErrorCodePath = Path.Combine(exec_folder_path, "result_error_code");
			var resultMessagePath = Path.Combine(exec_folder_path, "result_message");
			
			io.write_text_file(exec_res.error_code + "", resultErrorCodePath);
			io.write_text_file(exec_res.message, resultMessagePath);
			if(returns != null && returns.Count > 0)
			{
				for(int k = 0; k < returns.Count; k++)
				{
					var resultReturnPath = Path.Combine(exec_folder_path, "return"+k);
					io.write_text_file((string)returns[k], resultReturnPath);
				}
			}
			
			// The status file is written last, after error code, message and returns, so a reader
			// that waits for result_status sees the other result files already written.
			io.write_text_file(exec_res.test_result + "", resultStatusPath);
			
			if(!File.Exists(resultStatusPath))
			{
				MessageBox.Show("File " + resultStatusPath + " is not exists");
			}
		}
	}
}
