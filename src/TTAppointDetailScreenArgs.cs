/*
 * Carries the tapped appointment's IDs, calendar date, function ID and single/multi-employee flag
 * from the appointment list to the detail screen through TTActivityParameterHolder.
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
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace VelreVo
{
	public class TTAppointDetailScreenArgs : TTActivityParameter{
		public long funcID;
		
		public int appointID;
		public int empID;
		
		public DateTime date;
		
		public bool multiEmpDetail;
	}
}
