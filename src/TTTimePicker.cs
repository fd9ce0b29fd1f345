using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;

namespace VelreVo
{
	public class TTTimePicker : TimePicker, ITTComponent
	{
		/// <summary>
		/// Stays null until the user changes the time.
		/// </summary>
		private Object value; 
	
		
		public TTTimePicker (Context context) : base(context)
		{
			
			TimeChanged += 
		          delegate {
		                value = (this.CurrentHour.ToString() + ":" + this.CurrentMinute.ToString());
		          };
		          
		          
		}
		
		/// <summary>
		/// Reads the shown time while value is still null; the result follows the current
		/// culture's short time format.
		/// </summary>
		public object GetInputData ()
		{
			DateTime date = System.DateTime.Parse((value ?? this.CurrentHour.ToString() + ":" + this.CurrentMinute.ToString()).ToString());
			string timeStr = date.ToShortTimeString(); 
			return timeStr;		
		}
		
		
	}
}
