/*
 * A date picker dialog that pulls any chosen date back into the range from minDate to maxDate.
 * minDate defaults to 1 January 2010 and maxDate to DateTime.MaxValue. Every constructor passes
 * through to DatePickerDialog and then calls Initialize.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace VelreVo
{
	public class TTDatePickerDialog : DatePickerDialog
	{
		public DateTime minDate = new DateTime(2010, 1, 1);
		public DateTime maxDate = DateTime.MaxValue;
	
		public TTDatePickerDialog(Context context, int theme, DatePickerDialog.IOnDateSetListener callback, int year, int monthOfYear, int day) : 
			base(context, theme, callback, year, monthOfYear, day)
		{
			Initialize();
		}
		
		public TTDatePickerDialog(Context context, int theme, EventHandler<DatePickerDialog.DateSetEventArgs> callback, int year, int monthOfYear, int day) : 
			base(context, theme, callback, year, monthOfYear, day)
		{
			Initialize();
		}
		
		public TTDatePickerDialog(Context context, DatePickerDialog.IOnDateSetListener callback, int year, int monthOfYear, int day) : 
			base(context, callback, year, monthOfYear, day)
		{
			Initialize();
		}
		
		public TTDatePickerDialog(Context context, EventHandler<DatePickerDialog.DateSetEventArgs> callback, int year, int monthOfYear, int day) : 
			base(context, callback, year, monthOfYear, day)
		{
			Initialize();
		}
		
		private void Initialize(){
		}
		
		public override void OnDateChanged (DatePicker view , int year, int month, int day)
		{
			base.OnDateChanged(view, year, month, day);
			
			// The month arrives 0-based. Example: picking 15 June 2009 gives month 5, which falls
			// below minDate, so the date is moved with UpdateDate(2010, 0, 1). Each return means
			// at most one bound is applied per change.
			DateTime result = new DateTime(year, month + 1, day);
			
			if(result < minDate){
				UpdateDate(this.minDate.Year, this.minDate.Month - 1, this.minDate.Day);
				return;
			}
			
			if(result > maxDate){
				UpdateDate(this.maxDate.Year, this.maxDate.Month - 1, this.maxDate.Day);
				return;
			}
		}
	}
}
