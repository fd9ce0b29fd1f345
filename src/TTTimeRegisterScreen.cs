/*
 * Builds a portrait-only menu whose buttons depend on stored authorization flags, and runs sign-in
 * and sign-off as background calls. OnCreate adds up to four entries to a TTButtonSet: two open
 * other screens, two confirm and then call SignIn or SignOff. Those methods show a progress dialog
 * held in pid, disable the controls and start a worker. Each worker's completion handler dismisses
 * pid and re-enables the controls. A failure shows an alert and marks the work cancelled, so the
 * success toast is skipped.
 */
namespace VelreVo
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using Android.App;
	using Android.Content;
	using Android.Content.PM;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Views.Animations;
	using Android.Widget;
		
	/// <summary>
	/// Declaring orientation and screen-size changes here stops Android recreating the activity on
	/// rotation, so a progress dialog and a running sign-in or sign-off are not lost with it.
	/// </summary>
	[Activity( Label = "TimeRegisterScreen", ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize ) ]
	public class TTTimeRegisterScreen : TTActivity
	{ 
		/// <summary>
		/// Shared between the start methods and the completion handlers; each SignIn or SignOff
		/// replaces it, and the handler dismisses whichever dialog is current.
		/// </summary>
		ProgressDialog pid;
		
		RelativeLayout rel_Lay;
		TTButtonSet btnSet;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			
			this.RequestedOrientation = ScreenOrientation.Portrait;
			
			//set title
			this.SetTitle(TTLocaleHelper.getLocaleBase("timeRegister_Label"));
			
			
			rel_Lay = new RelativeLayout(this);
			rel_Lay.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.FillParent, RelativeLayout.LayoutParams.FillParent);
			rel_Lay.SetBackgroundColor(TTStorageHelper.TTDefaultBackgroundColor);
			
			//add buttonset
			btnSet = new TTButtonSet(this);
			
			List<TTAdapterData> tmpDataLst = new List<TTAdapterData>();
			
			btnSet.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.FillParent, RelativeLayout.LayoutParams.WrapContent);
			
			// rowCounter advances only when an entry is added, so rows stay consecutive from 0.
			// With only the booking list and sign-off allowed, they get rows 0 and 1.
			int rowCounter = 0;
			
			if (TTStorageHelper.authorizeBook) {
				TTAdapterData tmpBook = new TTAdapterData();
				tmpBook.Label = TTLocaleHelper.getLocaleBase("bookHour_Label");
				tmpBook.ImageResource = Resource.Drawable.timekeeping_hour_large;
				tmpBook.Row = rowCounter;
				// Margins alternate 12 and 2 by entry type, not by final position, so the gaps
				// shown depend on which flags are set.
				tmpBook.Margin = 12;
				tmpBook.Clicked = (sender, e) =>	{	
					//intent
					Intent tmpIntent = new Intent(BaseContext, typeof(TTBookHourScreen));
					StartActivity(tmpIntent, true);
				};
				rowCounter++;
				tmpDataLst.Add(tmpBook);
			}
			
			if (TTStorageHelper.authorizeBookingList) {
				TTAdapterData tmpBookingLst = new TTAdapterData();
				tmpBookingLst.Label = TTLocaleHelper.getLocaleBase("bookingList_Label");
				tmpBookingLst.ImageResource = Resource.Drawable.timekeeping_events_large;
				tmpBookingLst.Row = rowCounter;
				tmpBookingLst.Margin = 2;
				tmpBookingLst.Clicked = (sender, e) =>	{	
					//intent
					Intent tmpIntent = new Intent(BaseContext, typeof(TTBookingListScreen));
					StartActivity(tmpIntent, true);
				};
				rowCounter++;
				tmpDataLst.Add(tmpBookingLst);
			}

			
			if (TTStorageHelper.authorizeSignOn) {
				TTAdapterData tmpSignIn = new TTAdapterData();
				tmpSignIn.Label = TTLocaleHelper.getLocaleBase("signIn_Label");
				tmpSignIn.ImageResource = Resource.Drawable.timekeeping_check_in_large;
				tmpSignIn.Row = rowCounter;
				tmpSignIn.Margin = 12;
				tmpSignIn.Clicked = (sender, e) => {	
					// confirm dialog
					AlertDialog.Builder builder = new AlertDialog.Builder(this);
				    // The dialog only confirms: SignIn runs on the yes button, and the no button
				    // closes the dialog and does nothing.
				    builder.SetMessage(TTLocaleHelper.getLocaleBase("signIn_CONFIRM")).
				      SetPositiveButton(TTLocaleHelper.getLocaleBase("yes_Label"), delegate(object d, DialogClickEventArgs e2) { 
				    		//pids = instantiated in method
				    		this.SignIn();
				      }). 
				      SetNegativeButton(TTLocaleHelper.getLocaleBase("no_Label"), delegate(object i, DialogClickEventArgs s) { 
				    	
				      }).Create().Show();
				};
				rowCounter++;
				tmpDataLst.Add(tmpSignIn);
			}
			
			if (TTStorageHelper.authorizeSignOff) {
				TTAdapterData tmpSignOff = new TTAdapterData();
				tmpSignOff.Label = TTLocaleHelper.getLocaleBase("signOff_Label");
				tmpSignOff.ImageResource = Resource.Drawable.timekeeping_check_out_large;
				tmpSignOff.Row = rowCounter;
				tmpSignOff.Margin = 2;
				tmpSignOff.Clicked = (sender, e) => {	
					// confirm dialog
					AlertDialog.Builder builder = new AlertDialog.Builder(this);
				    builder.SetMessage(TTLocaleHelper.getLocaleBase("signOff_CONFIRM")).
				      SetPositiveButton(TTLocaleHelper.getLocaleBase("yes_Label"), delegate(object d, DialogClickEventArgs e2) { 
				    		//pids = instantiated in method
				    		this.SignOff();	
				      }). 
				      SetNegativeButton(TTLocaleHelper.getLocaleBase("no_Label"), delegate(object i, DialogClickEventArgs s) { 
				    	
				      }).Create().Show();
				};
				rowCounter++;
				tmpDataLst.Add(tmpSignOff);
			}

			// If no authorization flag is set, the list is empty and the button set gets no
			// entries.
			btnSet.SetAdapterData(tmpDataLst);
			btnSet.Redraw();
			
			rel_Lay.AddView(btnSet);
			
			SetContentView(rel_Lay);
		}
		
	 public void SignIn()
	 {
	 	//show dialog
		pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("signIn_INDICATOR"));
		// The sign-in dialog cannot be dismissed by the user, so it stays up until the completion
		// handler dismisses it.
		pid.SetCancelable(false);
		pid.Show();
	 	
		//disable child
  		btnSet.Enabled = false;
  		
		//disable bottombar
		SetBottomBarEnabled(false);
		
		//async call
		TTAsyncHelper.makeAsyncCall(new DoWorkEventHandler(callSignIn_Async), new RunWorkerCompletedEventHandler(callSignIn_Completed));
	 }
	 
	 /// <summary>
	 /// Unlike SignIn, this does not call SetCancelable, so the dialog keeps whatever cancel
	 /// setting GetProgressDialog gives it.
	 /// </summary>
	 public void SignOff()
	 {
	 	//show dialog
		pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("signOff_INDICATOR"));
		pid.Show();
	 	
		//disable child
  		btnSet.Enabled = false;
  		
		//disable bottombar
		SetBottomBarEnabled(false);
		
		//async call
		TTAsyncHelper.makeAsyncCall(new DoWorkEventHandler(callSignOff_Async), new RunWorkerCompletedEventHandler(callSignOff_Completed));
	 }
	 
	 /// <summary>
	 /// Runs on the worker thread, so the alert is posted through RunOnUiThread. Every exception is
	 /// caught here, and setting e.Cancel makes Cancelled true in the completion handler.
	 /// </summary>
	 private void callSignIn_Async(object sender, DoWorkEventArgs e) {
    	 BackgroundWorker worker = sender as BackgroundWorker;
		 try {
			//call
			TTWebserviceCallHelper.SignInCall();
		 }
		 catch (System.Exception ex) {  
			//exception/fail
			RunOnUiThread(() => { 
				//popup message
			    TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("signIn_Label"));
			});

			//cancel event && worker
    		e.Cancel = true;
     		worker.CancelAsync();
		 }
    }
    
    /// <summary>
    /// Runs after both success and failure; the dialog and views are updated through RunOnUiThread.
    /// </summary>
    private void callSignIn_Completed(object sender, RunWorkerCompletedEventArgs e) {
		RunOnUiThread(() => { 
			//message user
			pid.Dismiss();
			
			//reactivate child
  			btnSet.Enabled = true;
  		 		
			//enable bottombar
			SetBottomBarEnabled(true);

			// Cancelled is true only when the catch block set e.Cancel, and in that case an alert
			// has already shown the exception message.
			if(!e.Cancelled){
				//success
				TTMessageHelper.popSimpleToast(TTLocaleHelper.getLocaleBase("signInToast_SUCCESS"));
			}		
		});
    }
	 
	 /// <summary>
	 /// Same pattern as callSignIn_Async, but calls SignOutCall and titles any alert with the
	 /// sign-off label.
	 /// </summary>
	 private void callSignOff_Async(object sender, DoWorkEventArgs e) {
    	 BackgroundWorker worker = sender as BackgroundWorker;
		
		 try {
			//call
			TTWebserviceCallHelper.SignOutCall();
		 }
		 catch (System.Exception ex) {  
			RunOnUiThread(() => { 
				//popup message
			    TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("signOff_Label"));
			});
			
			//cancel event && worker
    		e.Cancel = true;
     		worker.CancelAsync();
		 }
    }
    
    /// <summary>
    /// Mirror of callSignIn_Completed for sign-off; it dismisses the dialog created in SignOff.
    /// </summary>
    private void callSignOff_Completed(object sender, RunWorkerCompletedEventArgs e) {
		RunOnUiThread(() => { 
			//message user
			pid.Dismiss();
			
			//reactivate child
  			btnSet.Enabled = true;
  		 		
			//enable bottombar
			SetBottomBarEnabled(true);

			if(!e.Cancelled){
				//success
				TTMessageHelper.popSimpleToast(TTLocaleHelper.getLocaleBase("signOffToast_SUCCESS"));
			}		 
			
		});
    }
    
    } // class
} // namespace
