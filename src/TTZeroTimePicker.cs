using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;

namespace VelreVo
{
	public class TTZeroTimePicker : TimePicker, ITTComponent
	{
		private Object value;
	
		public TTZeroTimePicker (Context context) : base(context)
		{
			TimeChanged += 
		          delegate {
		                value = (this.CurrentHour.ToString() + ":" + this.CurrentMinute.ToString());
		          };
		}
		
		/// <summary>
		/// Formats as 24-hour time with two-digit minutes; for example 9:5 becomes "9:05". Reads
		/// the shown time while value is still null.
		/// </summary>
		public object GetInputData ()
		{
			DateTime date = System.DateTime.Parse((value ?? this.CurrentHour.ToString() + ":" + this.CurrentMinute.ToString()).ToString());
			string timeStr = date.ToString("H:mm");
			return timeStr;			
		}
	}
}
