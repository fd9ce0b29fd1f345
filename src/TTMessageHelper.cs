/*
 * Builds alerts with one "Ok" button and passes them to the shared dialog stack in TTStorageHelper
 * instead of showing them here. Toasts are shown at once on the application context.
 */
using System;
using Android.Widget;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace VelreVo
{
	public static class  TTMessageHelper
	{
		/// <summary>
		/// Uses TTStorageHelper.currentContext, which must be set before this is called.
		/// </summary>
		public static void popSimpleAlert(string message, string title)
		{
			var alert = new AlertDialog.Builder(TTStorageHelper.currentContext);
			
			alert.SetMessage(message);
			alert.SetTitle(title);
			
			alert.SetPositiveButton("Ok", (s, e) => { });
			
			var dialog = alert.Create();
			
			TTStorageHelper.dialogStack.AddDialog(dialog);
		}

		public static void popSimpleAlert(Context _c, string message, string title)
		{
			var alert = new AlertDialog.Builder(_c);
			
			alert.SetMessage(message);
			alert.SetTitle(title);
			
			alert.SetPositiveButton("Ok", (s, e) => { });
			
			var dialog = alert.Create();
			
			TTStorageHelper.dialogStack.AddDialog(dialog);
		}

		public static void popSimpleAlert(Context _c, string message, string title, OnClick okButton)
		{
			var alert = new AlertDialog.Builder(_c);
			
			alert.SetMessage(message);
			alert.SetTitle(title);
			
			// okButton gets null for both arguments and must not be null when Ok is pressed.
			alert.SetPositiveButton("Ok", (s, e) => {
												okButton (null, null);
											});
			
			var dialog = alert.Create();
			
			TTStorageHelper.dialogStack.AddDialog(dialog);
		}

		public static void popSimpleToast(string message)
		{
			Toast.MakeText(AppDelegate.GetAppContext(), message, ToastLength.Short).Show();				
		}
	}
}
