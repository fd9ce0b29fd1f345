/*
 * A date picker whose Init takes 1-based months and which keeps its date between optional MinDate
 * and MaxDate limits. A limit left at DateTime.MinValue means no limit. It registers itself as the
 * change listener unless Init is given another listener. In that case its clamping and DateChanged
 * do not run.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Util;
using Android.Runtime;

namespace VelreVo
{
	public delegate void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth);
	
	public class TTDatePicker : DatePicker, ITTComponent, DatePicker.IOnDateChangedListener
	{
		public DateTime MinDate = DateTime.MinValue;
		public DateTime MaxDate = DateTime.MinValue;
	
		public event OnDateChanged DateChanged;
	
		public TTDatePicker(Context context) : base (context) {}
			
		protected TTDatePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer){}
		public TTDatePicker(Context context, IAttributeSet attrs) : base (context, attrs) {}
		
		public TTDatePicker(Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }
		
		public override void Init(int year, int monthOfYear, int dayOfMonth, DatePicker.IOnDateChangedListener onDateChangedListener)
		{
			if(onDateChangedListener != null)
				base.Init(year, monthOfYear - 1, dayOfMonth, onDateChangedListener);
			else
				base.Init(year, monthOfYear - 1, dayOfMonth, this);
		}
		
		/// <summary>
		/// Month is 0-based in the picker, hence the +1. The string follows the current culture's
		/// short date format.
		/// </summary>
		public object GetInputData ()
		{
			DateTime dt = new DateTime(Year, Month + 1, DayOfMonth);
			return dt.ToShortDateString();	
		}
		
		public void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth)
		{
			DateTime result = new DateTime(year, monthOfYear + 1, dayOfMonth);
			
			// Example: with MinDate set to 10 March 2020, picking 5 March (monthOfYear 2) moves
			// the date back through UpdateDate(2020, 2, 10). DateChanged still receives the picked
			// values.
			if(MinDate != DateTime.MinValue && result < MinDate){
					UpdateDate(this.MinDate.Year, this.MinDate.Month - 1, this.MinDate.Day);
			}
			
			if(MaxDate != DateTime.MinValue && result > MaxDate){
				UpdateDate(this.MaxDate.Year, this.MaxDate.Month - 1, this.MaxDate.Day);
			}
			
			if(DateChanged != null)
				DateChanged(view, year, monthOfYear, dayOfMonth);
		}
	}
}
