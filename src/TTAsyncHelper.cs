/*
 * Builds non-cancelable spinner progress dialogs and runs work on a BackgroundWorker. A static
 * flag reports whether a call started here is still running. One flag serves every call, so it
 * turns false as soon as any of them completes.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Widget;
using System.ComponentModel;
using Android.Runtime;

namespace VelreVo
{
	public class TTAsyncHelper
	{
		private const float HEIGHT_OFFSET = 50.0f;

		public static bool asyncCallRunning = false;

		#region Progress

		public static TTProgressDialog GetProgressDialog(Android.Content.Context context, string label)
		{
			var progDialog = new TTProgressDialog (context);
			
			progDialog.SetMessage (label);
			
			progDialog.SetCancelable (false);
			
			progDialog.SetProgressStyle (Android.App.ProgressDialogStyle.Spinner);
			
			return progDialog;
		}

		public static void makeAsyncCall(DoWorkEventHandler _doWork, RunWorkerCompletedEventHandler _complete)
		{
			BackgroundWorker _worker = new BackgroundWorker ();
			_worker.WorkerSupportsCancellation = true;
			
			_worker.DoWork += _doWork;
			
			// Subscribed before _complete, so the flag is already false when the caller's
			// completion handler runs.
			_worker.RunWorkerCompleted += (sender, e) => {	
				asyncCallRunning = false;
			};
			_worker.RunWorkerCompleted += _complete;


			_worker.RunWorkerAsync ();
			
			asyncCallRunning = true;
		}

		public static void makeAsyncCall(DoWorkEventHandler _doWork, RunWorkerCompletedEventHandler _complete, object args)
		{
			BackgroundWorker _worker = new BackgroundWorker ();
			_worker.WorkerSupportsCancellation = true;
			
			_worker.DoWork += _doWork;
			
			_worker.RunWorkerCompleted += (sender, e) => {	
				asyncCallRunning = false;
			};
			_worker.RunWorkerCompleted += _complete;
			
			// args reaches the DoWork handler as e.Argument.
			_worker.RunWorkerAsync (args);
			
			asyncCallRunning = true;
		}

		#endregion
	
	}
}
