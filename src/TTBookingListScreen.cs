/*
 * Shows one week of time bookings as a list grouped by day, loaded from a web service in the
 * background. The user can page between weeks with menu buttons or swipe gestures, open a booking,
 * add one, or move the week between editing and submitted states. Each load, state change or
 * detail fetch shows a progress dialog and disables the list and bottom bar. It then runs its work
 * through TTAsyncHelper, and a completion handler re-enables the UI on the UI thread. The fields
 * currDate, weekId and weekStatus carry the shown week between the loader, the prompt, the options
 * sheet and the detail screen. The nested adapter flattens seven day sections into one position
 * range, and the delegate maps a clicked position back to a booking and calls its onClick, which
 * the loader sets to rowSelected.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Json;
using System.Linq;
using System.Text;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Gestures;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace VelreVo
{
	/// <summary>
	/// Orientation and screen size are declared as handled here, so rotating the device does not
	/// recreate the activity and the shown week, status and open dialogs survive the rotation.
	/// </summary>
	[Activity (Label = "TTBookingListScreen", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]			
	public class TTBookingListScreen : TTActivity
	{
	    /// <summary>
	    /// Shared by all three background paths: each start replaces it with a new dialog, and each
	    /// completion handler dismisses whichever dialog is current.
	    /// </summary>
	    private ProgressDialog pid;
		
		/// <summary>
		/// Any day inside the shown week, not necessarily its first. Paging adds or subtracts 7
		/// days, and the week itself is derived through TTDateHelper.GetFirstDayOfWeek.
		/// </summary>
		private DateTime currDate = DateTime.Now;
        /// <summary>
        /// Null when the service reports no week id or after a load error, otherwise the status
        /// fetched for weekId. Comparisons such as weekStatus &gt; 0 are false for null, so a null
        /// week counts as editable.
        /// </summary>
        private WeekStatus? weekStatus;
		/// <summary>
		/// Zero means the service returned no week for currDate. The loader sets it, and both the
		/// status change and the detail fetch send it to the service.
		/// </summary>
		private int weekId = 0;
		/// <summary>
		/// Target status as an int. It is set before the state-change worker starts, sent by the
		/// worker, and copied into weekStatus by the completion handler only when the call was not
		/// cancelled.
		/// </summary>
		private int changeWeekState;
		
		private TTMenuButton add_Button;
		private TTListView bookingList_List;
		private GestureLibrary gestureLib;
		
		#region Override Methods
		
	    protected override void OnCreate (Bundle bundle)
	    {
	        base.OnCreate (bundle);
			
			SetTitle(TTLocaleHelper.getLocaleBase("bookingList_Label"));
			
			// The loaded library is matched against named gestures in the overlay handler; only
			// the names "Left" and "Right" are acted on.
			gestureLib = GestureLibraries.FromRawResource(this, Resource.Raw.gestures);
			gestureLib.Load();
			
			// Only builds the views; the first load happens in OnResume, which also runs after
			// creation.
			initializeBookingListScreen();
	    }
		
		#endregion
		
		#region Screen Initialization
		
		private void initializeBookingListScreen()
		{
			// Kept in a field because updatePrompt removes it from or re-adds it to the menu
			// depending on the week status.
			add_Button = new TTMenuButton(
				TTLocaleHelper.getLocaleBase("add_Label"),
				Android.Resource.Drawable.IcMenuAdd,
				addNew_Click
			);

			// Each paging button moves currDate by a whole week and reloads, so the weekday inside
			// the week is preserved.
			TTMenuButton previous = new TTMenuButton(
				TTLocaleHelper.getLocaleBase("prevWeek_Label"),
				Resource.Drawable.ic_previous,
				(sender, e) => { currDate = currDate.AddDays(-7); refreshBookings(); }
			);
			
			TTMenuButton next = new TTMenuButton(
				TTLocaleHelper.getLocaleBase("nextWeek_Label"),
				Resource.Drawable.ic_next,
				(sender, e) => { currDate = currDate.AddDays(7); refreshBookings(); }
			);
			
			SetMenuButtonArray(new TTMenuButton[] {previous, next, add_Button});

			RelativeLayout back = new RelativeLayout(this);
			back.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.FillParent, RelativeLayout.LayoutParams.FillParent);
			
			bookingList_List = new TTListView(this);
            bookingList_List.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.FillParent, RelativeLayout.LayoutParams.FillParent);
			
			back.AddView(bookingList_List);
			
			TTBarButton optionsButton = new TTBarButton(this, TTLocaleHelper.getLocaleBase("weekOptions_Label"), showActionSheet);
		    AddButtonToBottomBar(optionsButton);
		    SetBottomBarVisible(true);
			
			// The overlay wraps the whole layout so that a swipe anywhere over the list is
			// recognised. The transparent colours keep the drawn stroke invisible.
			GestureOverlayView gestureOverlay = new GestureOverlayView(this);
			gestureOverlay.GestureColor = Color.Transparent;
			gestureOverlay.UncertainGestureColor = Color.Transparent;
			gestureOverlay.GesturePerformed += (sender, e) =>
			{
				// Every prediction scoring above 1 is acted on. A "Right" swipe goes back one week
				// and a "Left" swipe goes forward, mirroring the previous and next buttons.
				var result = new List<Prediction>(gestureLib.Recognize(e.Gesture));
				foreach(var res in result)
				{
					if(res.Score > 1)
					{
						if(res.Name.CompareTo("Right") == 0)
						{
							currDate = currDate.AddDays(-7);
							refreshBookings();
						}
						if(res.Name.CompareTo("Left") == 0)
						{
							currDate = currDate.AddDays(7);
							refreshBookings();
						}
					}
				}
			};
			gestureOverlay.AddView(back);

			SetContentView(gestureOverlay);
		}

		#endregion
		
		#region Override Methods
		
		protected override void OnResume()
        {
            base.OnResume();
			// Reloading on every resume means that returning from TTBookHourScreen after adding or
			// editing a booking shows the updated week and totals.
			refreshBookings();
        }
		
		#endregion
		
		#region UpdateMethods

		/// <summary>
		/// Opens the booking screen for a new entry dated on the first day of the shown week. The
		/// arguments travel through the static TTActivityParameterHolder, which must be set before
		/// StartActivity.
		/// </summary>
		public void addNew_Click(object sender, EventArgs e)
		{
			TTBookScreenArgs bookScreenArgs = new TTBookScreenArgs
			{
				date = TTDateHelper.GetFirstDayOfWeek(currDate)
			};
			
			Intent intent = new Intent(this, typeof(TTBookHourScreen));
			TTActivityParameterHolder.Parameter = bookScreenArgs;
			StartActivity(intent, true);
		}

		/// <summary>
		/// Reads bookingList_List.Adapter as a TTBookingListAdapter, so it only runs after a load
		/// has installed one. The add button is hidden for positive statuses, while null, Editing
		/// and the negative rejected statuses keep it.
		/// </summary>
		public void updatePrompt()
		{
			CultureInfo ci = CultureInfo.CurrentCulture;
			
			if(weekStatus != null)
			{
				if(weekStatus > 0)
					RemoveButtonFromMenu(add_Button);
				else
					AddButtonToMenu(add_Button, 3);
			}
			else
				AddButtonToMenu(add_Button, 3);
			
			string rightString = "";
			
			// WaitProjectApprove and Entered share a label, as do DepartApprove and AdminApprove.
			// ProjectApproved and any unlisted number from the service fall to the default label.
			switch(weekStatus)
			{
				case null:
					rightString = TTLocaleHelper.getLocaleBase("newStatus_Label");
					break;
				case WeekStatus.Editing:
					rightString = TTLocaleHelper.getLocaleBase("editingStatus_Label");
					break;
				case WeekStatus.WaitProjectApprove:
					rightString = TTLocaleHelper.getLocaleBase("enteredStatus_Label");
					break;
				case WeekStatus.Entered:
					rightString = TTLocaleHelper.getLocaleBase("enteredStatus_Label");
					break;
				case WeekStatus.Handled:
					rightString = TTLocaleHelper.getLocaleBase("handledStatus_Label");
					break;
				case WeekStatus.DepartApprove:
					rightString = TTLocaleHelper.getLocaleBase("accoStatus_Label");
					break;
				case WeekStatus.AdminReject:
				case WeekStatus.DepartReject:
				case WeekStatus.ProjectReject:
					rightString = TTLocaleHelper.getLocaleBase("rejectStatus_Label");
					break;
				case WeekStatus.AdminApprove:
					rightString = TTLocaleHelper.getLocaleBase("accoStatus_Label");
					break;
				default:
					rightString = TTLocaleHelper.getLocaleBase("otherStatus_Label");
					break;
			}
			
			StringBuilder promptString = new StringBuilder();
			// The prompt reads year/week, for example "2012/14 (37:30, status)". The week uses
			// Monday as the first day and the first four-day week rule, the same as the week
			// totals; year and week both come from the week's Thursday, so they belong together.
			DateTime thursday = TTDateHelper.GetFirstDayOfWeek(currDate).AddDays(3);
			promptString.Append(thursday.Year + "/" + ci.Calendar.GetWeekOfYear(thursday, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday) + " (");

			// Null when the week has no booked time, leaving the prompt as, for example, "2012/14
			// (status)".
			String weekTotal = ((TTBookingListAdapter)bookingList_List.Adapter).TimeStringTotalForWeek(currDate);
			if(weekTotal != null)
				promptString.Append(weekTotal + ", ");
			promptString.Append(rightString + ")");
			SetPrompt(promptString.ToString());
		}

		/// <summary>
		/// Offers exactly one action per state: Editing can be submitted, which moves it to
		/// WaitProjectApprove, and WaitProjectApprove or Entered can be moved back to Editing. Null
		/// and every other status get an error alert instead of the dialog.
		/// </summary>
		public void showActionSheet(object sender, EventArgs e)
		{
			Dialog popDialog = new Dialog(this);
			popDialog.SetCancelable(true);
			popDialog.SetTitle(TTLocaleHelper.getLocaleBase("weekOptions_Label"));

			ListView optionsView = new ListView(this);
			optionsView.SetBackgroundColor(Color.White);
			string[] options = new string[] { };
			
			if(weekStatus == null)
			{
				popDialog = null;
				options = null;
				new AlertDialog.Builder(this).SetMessage(TTLocaleHelper.getLocaleBase("emptyWeek_ERROR")).Create().Show();
			}
			else if(weekStatus == WeekStatus.Editing)
			{
				options = new string[] { TTLocaleHelper.getLocaleBase("enteredStatusChange_Label") };
			}
			else if(weekStatus == WeekStatus.WaitProjectApprove || weekStatus == WeekStatus.Entered)
			{
				options = new string[] { TTLocaleHelper.getLocaleBase("editStatusChange_Label") };
			}
			else
			{
				popDialog = null;
				options = null;
				new AlertDialog.Builder(this).SetMessage(TTLocaleHelper.getLocaleBase("emptyWeek_ERROR")).Create().Show();
			}

			if(popDialog != null)
			{
				optionsView.Adapter = new ArrayAdapter(this, Resource.Layout.element_list_row_simple, Resource.Id.text, options);
				// The list has a single option at position 0. The status is checked again at click
				// time to decide the target state.
				optionsView.ItemClick += (_sender, ev) =>
				{
					if(ev.Position == 0)
					{
						if(weekStatus == WeekStatus.Editing)
	                    {
	                        pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("stateChange_INDICATOR"));
	                        pid.Show();
	                        
							bookingList_List.Enabled = false;
							SetBottomBarEnabled(false);
							
	                        changeWeekState = (int)WeekStatus.WaitProjectApprove;
	                        TTAsyncHelper.makeAsyncCall(new DoWorkEventHandler(changeWeekState_Async), new RunWorkerCompletedEventHandler(changeWeekState_Complete));
	                        popDialog.Dismiss();
	                    }
	                    else if((weekStatus == WeekStatus.WaitProjectApprove) || (weekStatus == WeekStatus.Entered))
	                    {
	                        pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("stateChange_INDICATOR"));
	                        pid.Show();
							
	                        bookingList_List.Enabled = false;
							SetBottomBarEnabled(false);
							
	                        changeWeekState = (int)WeekStatus.Editing;
	                        TTAsyncHelper.makeAsyncCall(new DoWorkEventHandler(changeWeekState_Async), new RunWorkerCompletedEventHandler(changeWeekState_Complete));
	                        popDialog.Dismiss();
	                    }
					}
				};

				popDialog.SetContentView(optionsView);
				popDialog.Show();
			}
		}

		/// <summary>
		/// Starts a full reload of the week for currDate. loadBookingList_Complete dismisses the
		/// dialog and re-enables the controls.
		/// </summary>
		public void refreshBookings ()
		{
			pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("retrieve_INDICATOR"));
			pid.Show();
			
			bookingList_List.Enabled = false;
			SetBottomBarEnabled(false);
			
			TTAsyncHelper.makeAsyncCall(new DoWorkEventHandler(loadBookingList_Async), new RunWorkerCompletedEventHandler(loadBookingList_Complete));
		}
		
		/// <summary>
		/// Assigned as each row's onClick by the loader. The row's data is passed as the worker
		/// argument so bookDetails_Async can read its booking.
		/// </summary>
		private void rowSelected(TTBookingListData d)
		{
			pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("retrieve_INDICATOR"));
			pid.Show();
			
			bookingList_List.Enabled = false;
			SetBottomBarEnabled(false);
			
			TTAsyncHelper.makeAsyncCall(new DoWorkEventHandler(bookDetails_Async), new RunWorkerCompletedEventHandler(bookDetails_Complete), d);
		}
		
		#endregion
		
		#region Async Methods

		/// <summary>
		/// Runs on the worker thread. It fetches the bookings for currDate, wraps each one in a
		/// row, then fetches the week status only when a week id came back. The views are touched
		/// only inside RunOnUiThread.
		/// </summary>
		private void loadBookingList_Async(object sender, DoWorkEventArgs e)
		{
			var worker = sender as BackgroundWorker;

			List<TTBookingListData> source = new List<TTBookingListData>();
			try
			{
				TTGetBookingListResult callback = TTWebserviceCallHelper.GetBookingListCall(currDate);
				weekId = callback.WeekID;
				
				foreach(var boeking in callback.Bookings)
				{
					TTBookingListData d = new TTBookingListData();
					d.boeking = boeking;
					d.onClick = this.rowSelected;
					source.Add(d);
				}
				
				if (weekId != 0)
				{
					JsonObject jsonObj = TTWebserviceCallHelper.GetWeekStatusCall(weekId);
				
					if(jsonObj != null)
						weekStatus = (WeekStatus)(int)jsonObj["status"];
				}
                else weekStatus = null;
				
				// An empty week marks the worker as cancelled, but loadBookingList_Complete does
				// not check Cancelled, so the prompt is still updated and an empty adapter is
				// still installed below.
				if(source.Count <= 0)
				{
					e.Cancel = true;
					worker.CancelAsync();
				}

				RunOnUiThread(() =>
	            {
	                // A new adapter and delegate are built for each load. The delegate reads the
	                // adapter's sections when a click happens, so the two must stay paired.
	                var bookingList_ListAdapter = new TTBookingListAdapter(this, source, currDate);
					TTBookingListDelegate bookingList_Del = new TTBookingListDelegate(bookingList_ListAdapter);
					
					bookingList_List.Adapter = bookingList_ListAdapter;
                    bookingList_List.SetDelegate(bookingList_Del);
                    // The overridden NotifyDataSetChanged clears the sections and parses the items
                    // again, so it repeats the grouping the constructor already did.
                    bookingList_ListAdapter.NotifyDataSetChanged();
	            });
			}
			catch (Exception ex)
			{
				RunOnUiThread(() =>
		        {
					TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("bookingList_Label"));
		        });
				
				// Marks the run as failed for the worker, but the completion handler still runs
				// updatePrompt and re-enables the UI.
				e.Cancel = true;
				
				// After an error the list is replaced with an empty adapter and the week's id and
				// status are dropped, so neither the bookings nor a status change of the week shown
				// before are taken for the new date.
				weekId = 0;
				weekStatus = null;
				source = new List<TTBookingListData>();
				RunOnUiThread(() =>
		        {
					var bookingList_ListAdapter = new TTBookingListAdapter(this, source, currDate);
					TTBookingListDelegate bookingList_Del = new TTBookingListDelegate(bookingList_ListAdapter);
					
					bookingList_List.Adapter = bookingList_ListAdapter;
					bookingList_List.SetDelegate(bookingList_Del);
		        });
			}
		}

		/// <summary>
		/// Runs after both successful and failed loads. updatePrompt reads the adapter that the
		/// loader installed, and this handler also closes the progress dialog opened by
		/// refreshBookings.
		/// </summary>
		private void loadBookingList_Complete(object sender, RunWorkerCompletedEventArgs e)
		{
			RunOnUiThread(() =>
	        {
				updatePrompt();

				SetBottomBarEnabled(true);
	        	bookingList_List.Enabled = true;
				
				pid.Dismiss();
	        });
		}
		
		private void changeWeekState_Async(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Sends the target state for the current weekId. On any exception the alert is
                // shown and Cancel is set, so the local status stays unchanged.
                TTWebserviceCallHelper.SetWeekStatusCall(weekId, changeWeekState);
            }
            catch (Exception ex)
            {
				RunOnUiThread(() =>
		        {
		            TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("weekStatus_Label"));
		        });
		
                e.Cancel = true;
            }
        }

		/// <summary>
		/// On success the local status is set to the requested state without reloading from the
		/// service, and the prompt and add button are refreshed from it.
		/// </summary>
		private void changeWeekState_Complete(object sender, RunWorkerCompletedEventArgs e)
        {
			RunOnUiThread(() =>
	        {
				SetBottomBarEnabled(true);
				bookingList_List.Enabled = true;
				
				pid.Dismiss();
				
				if(!e.Cancelled)
				{
					weekStatus = (WeekStatus)changeWeekState;
					updatePrompt();
				}
	        });
        }
		
		/// <summary>
		/// Fetches the full details of the clicked booking and hands them to the completion handler
		/// through e.Result. Both catch branches show the message and set Cancel.
		/// </summary>
		private void bookDetails_Async(object sender, DoWorkEventArgs e)
        {
            try
            {
                TTBookingListData data = (TTBookingListData)e.Argument;
                Booking boeking = data.boeking;
                
				TTGetBookDetails callback = TTWebserviceCallHelper.GetBookingDetailsCall(weekId, boeking);
				e.Result = callback;
            }
            catch (TTWebServiceException ex)
            {
                RunOnUiThread(() =>
		        {
		            TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("bookingList_Label"));
		        });

                e.Cancel = true;
            }
            catch (Exception ex) { RunOnUiThread(() => TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("bookingList_Label"))); e.Cancel = true; }
        }

		/// <summary>
		/// Copies the fetched details into screen arguments and opens the booking screen in edit
		/// mode. Nothing opens when the fetch was cancelled.
		/// </summary>
		private void bookDetails_Complete(object sender, RunWorkerCompletedEventArgs e)
        {
            RunOnUiThread(() =>
	        {
				SetBottomBarEnabled(true);
	        	bookingList_List.Enabled = true;
				
				pid.Dismiss();
				
				if(!e.Cancelled)
		        {
                    TTGetBookDetails callback = (TTGetBookDetails)e.Result;
                    TTBookScreenArgs bookScreenArgs = new TTBookScreenArgs();
					
                    bookScreenArgs.bookID = callback.BookID;
					bookScreenArgs.weekID = weekId;
                    bookScreenArgs.actID = callback.ActID;
                    bookScreenArgs.actName = callback.ActName;
                    bookScreenArgs.custID = callback.CustID;
                    bookScreenArgs.custName = callback.CustName;
                    bookScreenArgs.date = TTDateHelper.JavaTimeStampToDateTime(callback.BookDate);
                    bookScreenArgs.editMode = true;
					bookScreenArgs.empID = TTStorageHelper.empID;
                    bookScreenArgs.facthour = TTDateHelper.DecFloatToTTTimeString(callback.FactUren);
					// A zero timestamp means no start or end time, and the corresponding argument
					// is left unset.
					if(callback.FromDatetime != 0)
                    	bookScreenArgs.fromTime = TTDateHelper.JavaTimeStampToDateTime(callback.FromDatetime).ToShortTimeString();
					if(callback.ToDateTime != 0)
						bookScreenArgs.toTime = TTDateHelper.JavaTimeStampToDateTime(callback.ToDateTime).ToShortTimeString();
                    bookScreenArgs.hour = TTDateHelper.DecFloatToTTTimeString(callback.Hours);
                    bookScreenArgs.info = callback.Info;
                    bookScreenArgs.prjID = callback.PrjID;
                    bookScreenArgs.prjName = callback.PrjName;
                    
					// Positive statuses open the booking read-only; null, Editing and rejected
					// weeks stay editable.
					if (weekStatus > 0) bookScreenArgs.readOnly = true;

                    Intent intent = new Intent(this, typeof(TTBookHourScreen));
					TTActivityParameterHolder.Parameter = bookScreenArgs;
					StartActivity(intent, true);
		        }
	        });
        }

		#endregion

		#region TTBookingListAdapter

		/// <summary>
		/// Presents the week as seven sections in day order, each a header row followed by that
		/// day's bookings. sections is keyed by header title and headers holds the titles in the
		/// order they were added. GetItem, GetItemViewType and GetView walk the sections in
		/// enumeration order and pair the n-th one with header n.
		/// </summary>
		public class TTBookingListAdapter : BaseAdapter
		{
			
			/// <summary>
			/// Headers use view type 0; item types of the sections are shifted above it in
			/// GetItemViewType.
			/// </summary>
			private const int TypeSectionHeader = 0;
			
			private Activity mContext;
			
			private Dictionary<string, ITTAdapter> sections = new Dictionary<string, ITTAdapter>();
			private List<TTSection> sectionData;
			
			private List<TTBookingListData> _adapterData;
			private ArrayAdapter<string> headers;
			
			private DateTime currDate;
			
			public TTBookingListAdapter(Activity c, List<TTBookingListData> _source, DateTime _currDate)
			{
				mContext = c;
				_adapterData = _source;
				headers = new ArrayAdapter<string>(mContext, Resource.Layout.element_list_header);
				currDate = _currDate;
				
				// Order matters: the headers need the day totals from _adapterData, CalcSections
				// writes each item's day index, and ParseItems groups by that index.
				CreateWeekHeaders();
				CalcSections();
				ParseItems(_source);
			}
			
			/// <summary>
			/// Writes the day index into the section field of the source items themselves.
			/// </summary>
			private void CalcSections()
			{
				foreach(var item in _adapterData)
				{
                    // The section is the whole number of days between the booking's date and the
                    // first day of the week. A booking on Wednesday in a week beginning Monday
                    // 00:00 gets section 2. A booking outside that week gets an index outside 0 to
                    // 6 and is dropped by ParseItems.
                    TimeSpan difference = TTDateHelper.JavaTimeStampToDateTime(item.boeking.BookDate) - TTDateHelper.GetFirstDayOfWeek(currDate);
					item.section = difference.Days;
				}
			}
			
			/// <summary>
			/// Builds seven titles of the form short day name, short date, then the day's "(h:mm)"
			/// total when it is not zero. Today's title gets a trailing "*", which GetView removes
			/// and uses to choose the highlight background.
			/// </summary>
			private void CreateWeekHeaders()
			{
				sectionData = new List<TTSection>();
				
				for(int i = 0; i < 7; i++)
				{
					DateTime workDay = TTDateHelper.GetFirstDayOfWeek(currDate).AddDays(i);
					
					// Compares the calendar date with today field by field, so the time of day
					// plays no part.
					bool dayB = (workDay.Day == DateTime.Now.Day);
					bool monthB = (workDay.Month == DateTime.Now.Month);
					bool yearB = (workDay.Year == DateTime.Now.Year);
					
					if(dayB && monthB && yearB)
						sectionData.Add(new TTSection(i, TTDateHelper.GetShortDayNameFromDayofWeek(workDay.DayOfWeek) + " " + workDay.ToShortDateString() + " " + TimeStringTotalForDay(workDay) + "*", true));
					else
						sectionData.Add(new TTSection(i, TTDateHelper.GetShortDayNameFromDayofWeek(workDay.DayOfWeek) + " " + workDay.ToShortDateString() + " " + TimeStringTotalForDay(workDay), true));
				}
			}
			
			/// <summary>
			/// Needed before a re-parse, because AddSection would throw on the duplicate title keys
			/// otherwise.
			/// </summary>
			public void ClearAdapter()
			{
				headers.Clear();
				sections.Clear();
			}
			
			public void AddSection(string section, ITTAdapter adapter)
			{
				headers.Add(section);
				sections.Add(section, adapter);
			}
			
			/// <summary>
			/// Gives the section an empty header text and uses the number as its key. It is only
			/// used when no header exists for that day.
			/// </summary>
			public void AddSection(int sectionId, ITTAdapter adapter)
			{
				headers.Add("");
				sections.Add(sectionId.ToString(), adapter);
			}
						
			/// <summary>
			/// For each day 0 to 6, the matching items are cloned and renumbered: section becomes
			/// j, the count of non-empty days before it, and row becomes the position within the
			/// day. Days without bookings get an empty section adapter, so they show only their
			/// header. For example, two Monday bookings and one Thursday booking give Monday rows 0
			/// and 1 in section 0, and the Thursday row 0 in section 1.
			/// </summary>
			private void ParseItems(List<TTBookingListData> _items)
			{
				int j = 0;
				
				for(int i = 0; i <= 6; i++)
				{
					TTSection headerItem = null;
					
					// Each title contains a distinct date, so the dictionary keys do not collide.
					if(sectionData != null)
						headerItem = sectionData.Find(d => d.sectionID == i);
					
					List<TTBookingListData> localItems = new List<TTBookingListData>();
					List<TTBookingListData> res = _items.FindAll(d => d.section == i);
					
					if(res.Count > 0)
					{
						int k = 0;
						foreach(var item in res)
						{
							TTBookingListData temp = (TTBookingListData)item.Clone();
							temp.section = j;
							temp.row = k;
							localItems.Add(temp);
							k++;
						}
						var section = new TTBookSectionAdapter(mContext, localItems);
						j++;
						
						if(headerItem != null)
							AddSection(headerItem.Title, section);
						else
							AddSection(i, section);
					}
					else
					{
						var section = new TTBookSectionAdapter(mContext, null);
						AddSection(headerItem.Title, section);
					}
				}
			}
			
			/// <summary>
			/// Subtracts each section's size, one header plus its items, until the position falls
			/// inside a section. Offset 0 returns the key string and any other offset returns the
			/// section's item at offset minus one. With the Monday and Thursday example, position 6
			/// passes Monday (3), Tuesday (1) and Wednesday (1), then lands on Thursday's item 0.
			/// </summary>
			public override Java.Lang.Object GetItem(int position)
			{
				foreach(string section in sections.Keys)
				{
					ITTAdapter adapter = sections[section];
					int size = adapter.Count + 1;
					
					if(position == 0)
						return section;
					
					if(position < size)
						return adapter.GetItem(position - 1);
					
					position -= size;
				}
				return null;
			}
			
			public override int Count
			{
				get
				{
					// One header row per section plus its items, so the example week above counts
					// 3+1+1+2+1+1+1 = 10 rows.
					return sections.Values.Sum(adapter => adapter.Count + 1);
				}
			}
			
			public override int ViewTypeCount
			{
				get
				{
					return 1 + sections.Values.Sum(adapter => adapter.ViewTypeCount);
				}
			}
			
			/// <summary>
			/// Each section's item types are offset by the type counts of the sections before it,
			/// starting at 1, so they never clash with the header type 0. A position past the end
			/// gives -1.
			/// </summary>
			public override int GetItemViewType(int position)
			{
				int typeOffset = 1;
				
				foreach(string section in sections.Keys)
				{
					ITTAdapter adapter = sections[section];
					int size = adapter.Count + 1;
					
					if(position == 0)
						return TypeSectionHeader;
					
					if(position < size)
                        return typeOffset + adapter.GetItemViewType(position - 1);
					
					position -= size;
					
					typeOffset += adapter.ViewTypeCount;
				}
				
				return -1;
			}
			
			public override void NotifyDataSetChanged()
			{
				ClearAdapter();
				ParseItems(_adapterData);
				
				base.NotifyDataSetChanged();
			}
			
			public override bool AreAllItemsEnabled()
			{
				return true;
			}
			
			/// <summary>
			/// Header rows cannot be clicked.
			/// </summary>
			public override bool IsEnabled(int position)
			{
				return (GetItemViewType(position) != TypeSectionHeader);
			}
			
			/// <summary>
			/// index follows the section being walked, so the header for that section is taken from
			/// the same position in the headers adapter.
			/// </summary>
			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				int index = 0;
				
				foreach(string section in sections.Keys)
				{
					ITTAdapter adapter = sections[section];
					int size = adapter.Count + 1;
					
					if(position == 0)
					{
						if(headers.GetItem(index).Last().CompareTo('*') == 0)
						{
							TextView tempView = headers.GetView(index, convertView, parent) as TextView;
							// Cuts the text from the star to its end, removing the marker added in
							// CreateWeekHeaders.
							tempView.Text = tempView.Text.Remove(tempView.Text.IndexOf('*'));
							tempView.SetBackgroundColor(TTStorageHelper.TTDefaultBackgroundColor);
							return tempView;
						}
						else
						{
							TextView tempView = headers.GetView(index, convertView, parent) as TextView;
							// Headers other than today's get a fixed dark background.
							tempView.SetBackgroundColor(Color.Rgb(32, 33, 32));
							return tempView;
						}
					}

					if(position < size)
						return adapter.GetView(position - 1, convertView, parent);
					
					position -= size;
					index++;
				}
				
				return null;
			}
			
			public List<TTBookingListData> GetAdapterItems()
			{
				return this._adapterData;
			}
			
			public Dictionary<string, ITTAdapter> GetSections()
			{
				return this.sections;
			}
			
			public override long GetItemId (int position)
			{
				return position;
			}
			
			/// <summary>
			/// Adds up the hours of the bookings on the given calendar date by parsing the "h:mm"
			/// string from DecFloatToTTTimeString. It returns null for a zero total, otherwise
			/// "(h:mm)" with the minutes padded to two digits. For example, 7 hours 5 minutes gives
			/// "(7:05)", and 25 hours 30 minutes gives "(25:30)" because TotalHours is not limited
			/// to a day.
			/// </summary>
			public string TimeStringTotalForDay(DateTime _curr)
			{
				TimeSpan weekTotal = new TimeSpan(0, 0, 0);
				foreach(var item in _adapterData)
				{
                    DateTime worked = TTDateHelper.JavaTimeStampToDateTime(item.boeking.BookDate);
					
					bool dayB = (worked.Day == _curr.Day);
					bool monthB = (worked.Month == _curr.Month);
					bool yearB = (worked.Year == _curr.Year);
					
					if(monthB && dayB && yearB)
					{
						string[] splitTime = TTDateHelper.DecFloatToTTTimeString(item.boeking.Hours).Split(':');
						int h = int.Parse(splitTime[0]);
						int m = int.Parse(splitTime[1]);
						weekTotal = weekTotal.Add(new TimeSpan(h, m, 0));
					}
				}
				
				if(weekTotal.TotalHours == 0 && weekTotal.Minutes == 0)
					return null;
				
				if(weekTotal.Minutes >= 10)
					return "("+ (int)weekTotal.TotalHours +  ":" + weekTotal.Minutes + ")";
				else return "("+ (int)weekTotal.TotalHours + ":0" + weekTotal.Minutes + ")";
			}

			/// <summary>
			/// Same summing and format as TimeStringTotalForDay but without parentheses. Bookings
			/// are matched by ISO-style week number (Monday start, first four-day week) only, so
			/// the year is not compared.
			/// </summary>
			public string TimeStringTotalForWeek(DateTime _curr)
			{
				TimeSpan weekTotal = new TimeSpan(0, 0, 0);
				foreach(var item in _adapterData)
				{
					int currWeek = new GregorianCalendar().GetWeekOfYear(_curr, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
					int bookWeek = new GregorianCalendar().GetWeekOfYear(TTDateHelper.JavaTimeStampToDateTime(item.boeking.BookDate), CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
					
					if(currWeek == bookWeek)
					{
						string[] splitTime = TTDateHelper.DecFloatToTTTimeString(item.boeking.Hours).Split(':');
						int h = int.Parse(splitTime[0]);
						int m = int.Parse(splitTime[1]);
						weekTotal = weekTotal.Add(new TimeSpan(h, m, 0));
					}
				}
				
				if(weekTotal.TotalHours == 0 && weekTotal.Minutes == 0)
					return null;
				
				if(weekTotal.Minutes >= 10)
					return "" + (int)weekTotal.TotalHours +  ":" + weekTotal.Minutes;
				else return "" + (int)weekTotal.TotalHours + ":0" + weekTotal.Minutes;
			}
			
		}
		
		/// <summary>
		/// Holds the bookings of one day. Rows are looked up by their row field rather than by list
		/// index, so position n shows the item whose row is n. A null list becomes an empty one,
		/// giving Count 0.
		/// </summary>
		public class TTBookSectionAdapter : BaseAdapter, ITTAdapter
		{
			private Activity mContext;
			private List<TTBookingListData> adapterItems;
			
			public TTBookSectionAdapter(Activity c, List<TTBookingListData> _items)
			{
				mContext = c;
				
				if(_items != null)
				{
					adapterItems = _items;
				}
				else
				{
					adapterItems = new List<TTBookingListData>();
				}
			}

			public override int Count
			{
				get { return adapterItems.Count; }
			}
			
			/// <summary>
			/// Returns the position itself; the click delegate reaches the booking through
			/// GetBaseItem instead.
			/// </summary>
			public override Java.Lang.Object GetItem(int position)
			{
				return position;
			}
			
			public Object GetBaseItem(int position)
			{
				return adapterItems.Find(data => data.row == position);
			}
			
			public override long GetItemId (int position)
			{
				var item = adapterItems.Find(data => data.row == position);
				// The id is the sum of the item's row and section numbers; for example, row 1 in
				// section 2 gives 3.
				return item.row + item.section;
			}

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				TTBookingListData item = adapterItems.Find(data => data.row == position);

				if(item != null)
				{
					RelativeLayout view = convertView as RelativeLayout; //The system is recycling so this may be null
		            if (view == null)
					{
						view = mContext.LayoutInflater.Inflate(Resource.Layout.element_list_booking, parent, false) as RelativeLayout;
					}
					
					TextView activityText = view.FindViewById<TextView>(Resource.Id.activityItem);
					if (activityText != null)
					{
						activityText.Text = item.boeking.ActName;
					}
					
					TextView projectText = view.FindViewById<TextView>(Resource.Id.projectItem);
					if (projectText != null)
					{
						projectText.Text = item.boeking.PrjName;
					}

					TextView customerText = view.FindViewById<TextView>(Resource.Id.customerItem);
					if (customerText != null)
					{
						customerText.Text = item.boeking.CustName;
					}
					
					TextView timeText = view.FindViewById<TextView>(Resource.Id.timeItem);
					if(timeText != null)
					{
						// A zero or negative timestamp leaves MinValue, whose hour and minute are
						// both 0. That case, like a start at exactly midnight, shows only the
						// worked hours without a time range.
						DateTime fromTime = DateTime.MinValue;
						DateTime toTime = DateTime.MinValue;
						float workedTime = item.boeking.Hours;

						if(item.boeking.FromDatetime > 0)
							fromTime = TTDateHelper.JavaTimeStampToDateTime(item.boeking.FromDatetime);
						
						if(item.boeking.ToDateTime > 0)
							toTime = TTDateHelper.JavaTimeStampToDateTime(item.boeking.ToDateTime);
						
						if(fromTime.Hour == 0 && fromTime.Minute == 0)
							timeText.Text = TTLocaleHelper.getLocaleBase("hours_Label") + ": " + TTDateHelper.DecFloatToTTTimeString(workedTime);
						else
							timeText.Text = TTLocaleHelper.getLocaleBase("hours_Label") + ": " + TTDateHelper.DecFloatToTTTimeString(workedTime) + " (" + fromTime.ToShortTimeString() + " - " + TTDateHelper.DateTimeToTTTimeString(toTime) + ")";
					}
					
					return view;
				}
				
				// Reached when no item has a row equal to the position; the empty-row layout is
				// inflated unless a recycled view is passed in.
				return (convertView ?? mContext.LayoutInflater.Inflate(Resource.Layout.element_list_booking_empty, parent, false)) as RelativeLayout;
			}
			
			public List<TTBookingListData> GetAdapterItems()
			{
				return adapterItems;
			}
		}

		/// <summary>
		/// Resolves a clicked list position to its booking row and runs that row's callback.
		/// </summary>
		public class TTBookingListDelegate : ITTListDelegate
		{
			private List<TTBookingListData> source;
			private TTBookingListAdapter listAdapter;
			
			public TTBookingListDelegate(TTBookingListAdapter _listAdapter)
			{
				source = _listAdapter.GetAdapterItems();
				
				this.listAdapter = _listAdapter;
			}
			
			#region AdapterView.IOnItemClickListener Members

			public void OnItemClickM(object sender, AdapterView.ItemClickEventArgs args)
			{
				OnItemClick(args.Parent, args.View, args.Position, args.Id);
			}

			public void OnLongItemClickM(object sender, AdapterView.ItemLongClickEventArgs args)
			{
			}

			#endregion

			#region ITTListDelegate

			/// <summary>
			/// Walks the sections the same way as TTBookingListAdapter.GetItem, taking the first
			/// section where the position falls within its item rows. Header positions (offset 0)
			/// select nothing, and later sections see negative positions, so they never match.
			/// </summary>
			public void OnItemClick(AdapterView parent, View view, int position, long id)
			{
				TTBookingListData selectedItem = null;
				
				foreach(string section in listAdapter.GetSections().Keys)
				{
					ITTAdapter adapter = listAdapter.GetSections()[section];
					
					int size = adapter.Count + 1;
					
					if(position != 0 && position < size)
					{
						if(selectedItem == null)
							selectedItem = (TTBookingListData)adapter.GetBaseItem(position - 1);
					}
	
					position -= size;
				}
				
				if(selectedItem != null)
				{
					if(selectedItem.onClick != null)
					{
						// For rows built by the loader this is rowSelected, which fetches the
						// booking details.
						selectedItem.onClick(selectedItem);
					}
				}
			}

			#endregion
		}
		
		#endregion

		/// <summary>
		/// Status codes as returned by the service. Positive values after Editing lock the week
		/// (add hidden, bookings read-only), while the negative reject codes and Editing leave it
		/// editable.
		/// </summary>
		public enum WeekStatus
		{
			Editing = 0,
			WaitProjectApprove = 1,
			Entered = 2,
			ProjectApproved = 3,
			DepartApprove = 4,
			AdminApprove = 5,
			Handled = 10,
			DepartReject = -4,
			ProjectReject = -3,
			AdminReject = -5
		}
	}
}
