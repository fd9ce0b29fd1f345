/*
 * Holds booking screen arguments: IDs, names, the date, and hour and time values as strings. Unset
 * strings default to empty and the date defaults to now.
 */
using System;
using System.Json;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Provider;
using Android.Media;

using Newtonsoft.Json;


namespace VelreVo
{
	public class TTBookScreenArgs : TTActivityParameter {
		public bool editMode = false;
		public bool readOnly = false;
		
		public int bookID;
		public int weekID;
		
		public int actID;
		public string actName = "";
		
		public int prjID;
		public int custID;
		
		public int empID;
		public string prjName = "";
		public string custName = "";
		
		public DateTime date = DateTime.Now;		
		
		public string hour = "";
		
		public string fromTime = "";
		public string toTime = "";		
		public string facthour = "";
		public string info = "";		
		
		
		/// <summary>
		/// True when a start time with a non-zero hour is set, or when both start and end are set.
		/// For example, "08:00" gives true; "00:30" with an empty end gives false; an empty start
		/// always gives false. A start that cannot be parsed makes DateTime.Parse throw.
		/// </summary>
		public bool times{
			get { if(fromTime.CompareTo("")!=0){ if(DateTime.Parse(fromTime).Hour!=0) return true; if(toTime.CompareTo("")!=0) return true; } return false; }
		}
	
	}
}
