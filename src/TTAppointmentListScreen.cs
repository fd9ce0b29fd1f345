/*
 * Shows one week of appointments under seven day headers, either for the signed-in employee or for
 * a list of employees passed in. OnCreate takes its parameter from the shared holder and builds
 * the layout. A resume with no load running, a menu button or a swipe moves currDate by whole
 * weeks and calls refreshAppointments, which disables the UI and starts a background load. The
 * worker turns web service results into TTAppointmentListData and, on the UI thread, installs a
 * new TTAppointmentListAdapter and TTAppointmentListDelegate; the completed handler re-enables the
 * UI. The adapter maps flat list positions to day headers and rows, and the delegate uses the same
 * mapping to send a tap to the item's onClick.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Json;
using System.Text;

using Android.App;
using AndroidApp.ActivityExtenions;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Provider;
using Android.Gestures;

namespace VelreVo
{
	/// <summary>
	/// One list row. It is filled by the load worker; CalcSections later sets section, and
	/// ParseItems sets row and section on clones.
	/// </summary>
	public class TTAppointmentListData : ICloneable{			
		
		// appointID
		public int appointmentID;
		
		public DateTime fromTime;
		public DateTime toTime;
		
		public bool allDay;
		
		// employee info
		public string empName;
		public int empID;
		
		// colors of the appintment
		public Color textColor;
		public Color bgColor;
		
		// short desc
		public string description;
		
		// helper variable for detail page
		public DateTime calDate;
		
		/// <summary>
		/// Index within its day section. Set on clones only, and used by TTAppointSectionAdapter to
		/// find the item for a position.
		/// </summary>
		public int row;
		/// <summary>
		/// On originals this is the day offset within the week (0–6). On clones it is the index
		/// among the non-empty days.
		/// </summary>
		public int section;
		
		public delegate void OnClick(TTAppointmentListData d);
		/// <summary>
		/// Set to rowSelected for every loaded item, so a tap opens the detail screen.
		/// </summary>
		public OnClick onClick;
		
		/// <summary>
		/// Shallow copy that keeps the same onClick delegate. A clone therefore still opens the
		/// detail screen, while its row and section can be rewritten without touching the original.
		/// </summary>
		public object Clone ()
		{
			return new TTAppointmentListData{appointmentID = this.appointmentID, fromTime = this.fromTime, toTime = this.toTime, allDay = this.allDay, 
				empName = this.empName, empID = this.empID, textColor = this.textColor, bgColor = this.bgColor, description = this.description,
				onClick = this.onClick, calDate = this.calDate, row = row, section = section };
		}	
	}

	[Activity (Label = "AppointmentListScreen", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]			
	public class TTAppointmentListScreen : TTActivity {
		
		/// <summary>
		/// True when a list of employee IDs was passed in. It controls the title, function ID, ID
		/// string, colouring and employee-name labels.
		/// </summary>
		private bool multiEmp;
		private List<int> empSource;
		private long currFuncID;
		private TTListView appointment_List;
		private ProgressDialog pid;
		private GestureLibrary gestureLib;
		
		/// <summary>
		/// Any date inside the displayed week. Navigation only adds or subtracts 7 days, and the
		/// week's first day is recomputed from it.
		/// </summary>
		private DateTime currDate = DateTime.Now;
		
		protected override void OnCreate (Bundle savedInstanceState){
			base.OnCreate (savedInstanceState);
			
			// The holder is cleared right after reading, so a later screen does not pick up this
			// parameter.
			TTAppointListParameters parameter = (TTAppointListParameters)TTActivityParameterHolder.Parameter;
			TTActivityParameterHolder.Parameter = null;
			
			// A non-null empIDList selects the multi-employee view. The main menu passes a
			// parameter with no list, which gives the own-appointments view.
			if (parameter.empIDList != null){
				// appointments of other employees
				empSource = parameter.empIDList;
				currFuncID = TTStorageHelper.empAppointment_funcID;
				multiEmp = true;
				this.SetTitle(TTLocaleHelper.getLocaleBase("otherEmp_Label"));
				initializeAppointmentListScreen();
			} else {
				// own appointments
				currFuncID = TTStorageHelper.ownAppointment_funcID;
				// In the own view, the source holds just the stored employee ID.
				empSource = new List<int> { TTStorageHelper.empID };
				this.SetTitle(TTLocaleHelper.getLocaleBase("myAppointment_Label"));
				initializeAppointmentListScreen();
			}
			
			// Loads the gesture library once. The swipe handler compares each prediction's name
			// with "Right" and "Left".
			gestureLib = GestureLibraries.FromRawResource(this, Resource.Raw.gestures);
			gestureLib.Load();
		}
		
		private void initializeAppointmentListScreen(){
			if (multiEmp)
				returnCount = 1;
			else
				returnCount = 0;
			
			// Prev and next shift currDate by one week before reloading; refresh reloads the same
			// week.
			TTMenuButton prevButton = new TTMenuButton(TTLocaleHelper.getLocaleBase("prevWeek_Label"), Resource.Drawable.prev,
				new OnClick((object sender, EventArgs e) => {
					currDate = currDate.AddDays(-7);
					refreshAppointments();
				}));
			TTMenuButton nextButton = new TTMenuButton(TTLocaleHelper.getLocaleBase("nextWeek_Label"), Resource.Drawable.next,
				new OnClick((object sender, EventArgs e) => {
					currDate = currDate.AddDays(7);
					refreshAppointments();
				}));
			TTMenuButton refreshButton = new TTMenuButton(TTLocaleHelper.getLocaleBase("refresh_Label"), Resource.Drawable.refresh,
				new OnClick((object sender, EventArgs e) => {
					refreshAppointments();
				}));
			// Buttons are shown in the order previous, refresh, next.
			SetMenuButtonArray(new TTMenuButton[]{ prevButton, refreshButton, nextButton });
			
			RelativeLayout relLayout = new RelativeLayout(this);
			relLayout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);
			
			appointment_List = new TTListView(this);
			appointment_List.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);
			relLayout.AddView(appointment_List);
			
			// swipe left/right to switch weeks
			GestureOverlayView gestureOverlay = new GestureOverlayView(this);
			gestureOverlay.GestureColor = Color.Transparent;
			gestureOverlay.UncertainGestureColor = Color.Transparent;
			// A prediction above score 1 is acted on only while no load runs (the list is disabled
			// with the buttons), so one swipe moves one week. A right swipe goes back a week, a left
			// swipe forward.
			gestureOverlay.GesturePerformed += (object sender, GestureOverlayView.GesturePerformedEventArgs e) => {
				List<Prediction> predictions = new List<Prediction>(gestureLib.Recognize(e.Gesture));
				foreach (Prediction prediction in predictions){
					if (prediction.Score > 1 && appointment_List.Enabled){
						if (prediction.Name.CompareTo("Right") == 0){
							currDate = currDate.AddDays(-7);
							refreshAppointments();
						}
						if (prediction.Name.CompareTo("Left") == 0){
							currDate = currDate.AddDays(7);
							refreshAppointments();
						}
					}
				}
			};
			gestureOverlay.AddView(relLayout);
			
			// The overlay, not relLayout, becomes the content view, so it receives touches before
			// the list.
			SetContentView(gestureOverlay);
		}
		
		protected override void OnResume (){
			base.OnResume ();
			// Reloads on every resume, including the first start, so the list shows the current
			// week when the screen opens; a load still running from before a pause is left to finish.
			if (appointment_List.Enabled)
				refreshAppointments();
		}
		
		public void updatePrompt(){
			CultureInfo culture = CultureInfo.CurrentCulture;
			// Shows year/ISO-style week, both taken from the week's Thursday so they belong to the
			// same year, e.g. 2 Jan 2023 gives 2023/1 and Friday 1 Jan 2027 gives 2026/53.
			DateTime thursday = TTDateHelper.GetFirstDayOfWeek(currDate).AddDays(3);
			SetPrompt(thursday.Year + "/" + culture.Calendar.GetWeekOfYear(thursday, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday));
		}
		
		public void refreshAppointments(){
			updatePrompt();
			// Buttons, list and swipes stay disabled until the completed handler runs, which
			// prevents overlapping loads.
			SetBottomBarEnabled(false);
			appointment_List.Enabled = false;
			
			// Kept in a field so that loadAppointList_Complete can dismiss it.
			pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("retrieve_INDICATOR"));
			pid.Show();
			
			// The worker loadAppointList_Async runs first, then loadAppointList_Complete, which
			// undoes the disabling above.
			TTAsyncHelper.makeAsyncCall(new DoWorkEventHandler(loadAppointList_Async), new RunWorkerCompletedEventHandler(loadAppointList_Complete));
		}
		
		/// <summary>
		/// Builds the comma-separated employee list for the request. For example, [3, 7, 12] builds
		/// "3,7,12," and the trailing comma is cut, giving "3,7,12". The own view returns the
		/// stored ID alone.
		/// </summary>
		private string getEmpString(){
			if (multiEmp){
				StringBuilder builder = new StringBuilder();
				foreach (int emp in empSource)
					builder.Append(emp + ",");
				
				string result = builder.ToString();
				return result.Remove(result.LastIndexOf(","));
			}
			
			return TTStorageHelper.empID.ToString();
		}
		
		/// <summary>
		/// Packs the tapped row's IDs, calendar date, the screen's function ID and the view mode
		/// into detail arguments. It uses the same holder hand-off that OnCreate here reads from.
		/// </summary>
		private void rowSelected(TTAppointmentListData d){
			TTAppointDetailScreenArgs args = new TTAppointDetailScreenArgs{ appointID = d.appointmentID, empID = d.empID, date = d.calDate,
				funcID = currFuncID, multiEmpDetail = multiEmp };
			TTActivityParameterHolder.Parameter = args;
			
			Intent i = new Intent(this, typeof(TTAppointmentDetailsScreen));
			this.StartActivity(i, slideIn: true);
		}
		
		/// <summary>
		/// Runs on a worker thread; every view change goes through RunOnUiThread. Any exception
		/// is shown in an alert and sets Cancel, and the completed handler still re-enables the UI.
		/// </summary>
		private void loadAppointList_Async(object sender, DoWorkEventArgs e){
			try {
				TTGetAppointmentListResult result = null;
				List<TTAppointmentListData> source = new List<TTAppointmentListData>();
				
				try {
					// The request carries the ID string, the function ID and currDate. The service
					// is given a date inside the week, not a range.
					result = TTWebserviceCallHelper.GetAppointmentList(new TTAppointmentCallParameters{ empString = getEmpString(),
						functionId = (int)currFuncID, currDate = currDate });
				} catch (TTWebServiceException ex){
					RunOnUiThread(() => {
						TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("appointment_Label"));
					});
					result = new TTGetAppointmentListResult();
					result.appointmentItems = new List<TTGetAppointmentResultItem>();
					e.Cancel = true;
				}
				
				foreach (TTGetAppointmentResultItem item in result.appointmentItems){
					TTAppointmentListData data = new TTAppointmentListData();
					data.empID = item.empID;
					data.appointmentID = item.appointmentID;
					data.description = item.description;
					data.empName = item.empName;
					// calDate is the date handed to the detail screen; fromTime decides the item's
					// day section.
					data.calDate = TTDateHelper.JavaTimeStampToDateTime(item.calDate);
					data.allDay = item.allDay;
					
					// Colours are parsed only when colouring is switched on and several employees
					// are shown. Otherwise the fields keep their defaults and the row view does
					// not use them.
					if (TTStorageHelper.colorEmpAppointments && multiEmp){
						// Expects "R,G,B" in decimal, e.g. "0,128,255" gives Color.Rgb(0, 128,
						// 255). Fewer parts or non-numbers throw, and the outer catch reports it.
						string[] backParts = item.backColor.Split(new char[]{ ',' });
						data.bgColor = Color.Rgb(int.Parse(backParts[0]), int.Parse(backParts[1]), int.Parse(backParts[2]));
						
						string[] frontParts = item.frontColor.Split(new char[]{ ',' });
						data.textColor = Color.Rgb(int.Parse(frontParts[0]), int.Parse(frontParts[1]), int.Parse(frontParts[2]));
					}
					
					data.fromTime = TTDateHelper.JavaTimeStampToDateTime(item.fromTime);
					data.toTime = TTDateHelper.JavaTimeStampToDateTime(item.toTime);
					data.onClick = new TTAppointmentListData.OnClick(rowSelected);
					source.Add(data);
				}
				
				// An empty week also sets Cancel, like a failure, but loadAppointList_Complete
				// does not read it.
				if (source.Count <= 0)
					e.Cancel = true;
				
				// A new adapter and delegate are built for each load. The delegate reads the
				// adapter's sections, so the two must be created together.
				RunOnUiThread(() => {
					TTAppointmentListAdapter adapter = new TTAppointmentListAdapter(this, source, currDate, multiEmp);
					TTAppointmentListDelegate listDelegate = new TTAppointmentListDelegate(adapter);
					appointment_List.Adapter = adapter;
					appointment_List.SetDelegate(listDelegate);
					// The adapter's NotifyDataSetChanged override clears and re-parses its
					// sections before notifying the list.
					adapter.NotifyDataSetChanged();
				});
			} catch (Exception ex){
				RunOnUiThread(() => {
					TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("appointment_Label"));
				});
				e.Cancel = true;
			}
		}
		
		private void loadAppointList_Complete(object sender, RunWorkerCompletedEventArgs e){
			// Wrapped in RunOnUiThread so the views and dialog are touched on the UI thread
			// whichever thread raises completion.
			RunOnUiThread(() => {
				SetBottomBarEnabled(true);
				appointment_List.Enabled = true;
				pid.Dismiss();
				pid = null;
			});
		}
	
		/// <summary>
		/// Merges seven per-day section adapters into one list. Each section takes Count + 1
		/// positions: the header first, then its rows. For sections of sizes 2, 0 and 1, positions
		/// are 0 header, 1–2 rows, 3 header, 4 header, 5 row.
		/// </summary>
		public class TTAppointmentListAdapter : BaseAdapter {
			// The context.
    		private Activity mContext;    
			/// <summary>
			/// Seven day titles for the displayed week, indexed by day offset. Rebuilt only in the
			/// constructor.
			/// </summary>
			private List<TTSection> sectionData;
			
			/// <summary>
			/// The same list the worker built. CalcSections writes section numbers into these
			/// items, and each re-parse reads them.
			/// </summary>
			private List<TTAppointmentListData> _adapterData;   
			
			
			// Sections       
        	private Dictionary<string, ITTAdapter> sections = new Dictionary<string, ITTAdapter>();
        	/// <summary>
        	/// Header titles, kept in the same order as sections were added. GetView indexes them
        	/// in step with the sections' enumeration.
        	/// </summary>
        	private ArrayAdapter<string> headers;
	        
	        
	        // For cache methods
	        private const int TypeSectionHeader = 0;
	        
	        // dateTime helper
	        private DateTime currDate;
	     	
	     	// one or multiple employees
	     	private bool MultiEmp;
	        
			/// <summary>
			/// The order matters: headers must exist before ParseItems looks titles up, and
			/// CalcSections must set each item's day before ParseItems groups by it.
			/// </summary>
			public TTAppointmentListAdapter(Activity c, List<TTAppointmentListData> _source, DateTime _currDate, bool _multiEmp) {
				this.mContext = c;
				
				// save to a local value, since we will filter - modify the original on refresh
				this._adapterData = _source;
				// create header array
				this.headers = new ArrayAdapter<string>(this.mContext, Resource.Layout.TextView);
				
				// store current App date
				currDate = _currDate;
				
				// did we show for multiple employees
				MultiEmp = _multiEmp;
				
				// create headers;
				CreateWeekHeaders();
				
				// CalcSections
				CalcSections();
				
				this.ParseItems(_source);				
			}		
			
			void CalcSections(){
				foreach(TTAppointmentListData data in _adapterData){
					// TimeSpan.Days counts whole days after the week's first day. For example, an
					// item starting 2 days 5 hours after it gets section 2. Items outside 0–6
					// match no day in ParseItems and are not shown.
					TimeSpan s = data.fromTime - TTDateHelper.GetFirstDayOfWeek(currDate);
					data.section = s.Days;
				}
			}
				   		
        	#region Drawing of headers logic
        	void CreateWeekHeaders(){
        		// reset data
				sectionData = new List<TTSection>();				
        	    for(int dayOfWeek = 0; dayOfWeek < 7; dayOfWeek++){
        	    	DateTime tempDate = TTDateHelper.GetFirstDayOfWeek(currDate).AddDays(dayOfWeek);
        	    	
        	    	// The day, month and year are all compared with today. A match appends "*" to
        	    	// the title, which GetView strips and uses to give today's header its own
        	    	// background.
        	    	bool checkDayMarker = tempDate.Day ==  DateTime.Now.Day ? true: false;
        	    	bool checkMonthMarker = tempDate.Month ==  DateTime.Now.Month ? true: false;
        	    	bool checkYearMarker = tempDate.Year ==  DateTime.Now.Year ? true : false;
					
        	    	if (checkDayMarker && checkMonthMarker != false && checkYearMarker != false)
						this.sectionData.Add(new TTSection(dayOfWeek, TTDateHelper.GetShortDayNameFromDayofWeek(tempDate.DayOfWeek) 
								+ " " + tempDate.ToShortDateString() + "*", true));
        	    	else
        	    		this.sectionData.Add(new TTSection(dayOfWeek, TTDateHelper.GetShortDayNameFromDayofWeek(tempDate.DayOfWeek) 
        	    		                                   + " " + tempDate.ToShortDateString(), true)); 	    		
        	    }			    
			}			
			
	        /// <summary>
	        /// Clears both collections together so header indices stay aligned with sections.
	        /// Re-parsing without this would make AddSection's Dictionary.Add throw on the repeated
	        /// day titles.
	        /// </summary>
	        public void ClearAdapter() {
	            this.headers.Clear();
	            this.sections.Clear();
	        }

    	    /// <summary>
    	    /// The title is both the header text and the dictionary key. Keys stay unique because
    	    /// each day's title contains its own date.
    	    /// </summary>
    	    public void AddSection(string section, ITTAdapter adapter) {
        	    this.headers.Add(section);
            	this.sections.Add(section, adapter);
	        }

    	    /// <summary>
    	    /// Fallback for a day without a title. It adds an empty header and keys the section by
    	    /// day index.
    	    /// </summary>
    	    public void AddSection(int sectionId, ITTAdapter adapter){
    	    	this.headers.Add("");
    	    	this.sections.Add(sectionId.ToString(), adapter);
    	    }
			#endregion

	        // build the sections up
	        private void ParseItems(List<TTAppointmentListData> _items) {
				// Counts non-empty days only. Clones get this as their section, so the first day
				// with appointments is 0 even if it is Wednesday.
				int sectionIndex = 0;
			
				//  create sections, this will run 7 days
				for (int i = 0; i <= 6; i++){	
				
					TTSection sect = null;
									
					// Looks up the title whose sectionID equals the day offset i.
					if (sectionData != null)
						sect = sectionData.Find(
								delegate(TTSection d){ 
									if (d.sectionID == i)
										return true;
										
									return false;
							});					
														
					// Copy List
					List<TTAppointmentListData> subList = new List<TTAppointmentListData>();
					// select content within section
					List<TTAppointmentListData> selectedItems = _items.FindAll(
						delegate(TTAppointmentListData d){
							if (d.section == i)
								return true;
							
							return false;
						});

					// if contains items
					if (selectedItems.Count > 0){
					
						// Rewrite to rows, do not reference original rows, return a copy, since we use this for page hiding
						int tRow = 0;
						foreach(TTAppointmentListData data in selectedItems)
						{
							// Clones are renumbered from row 0 within each day, and
							// TTAppointSectionAdapter looks items up by that row. The originals
							// keep their day offset, so a later re-parse still groups correctly.
							TTAppointmentListData tData = (TTAppointmentListData)data.Clone();
							tData.section = sectionIndex;
							tData.row = tRow;
							subList.Add(tData);
							tRow++;
						}
						
						// Non-empty day: clones go into a new section adapter, which is added
						// under the day title when one was found.
						TTAppointSectionAdapter adapter = new TTAppointSectionAdapter(this.mContext, subList, MultiEmp);
						sectionIndex++;
						
						// Add to manager
						if (sect != null)							
							AddSection(sect.Title, adapter);
						else
							AddSection(i, adapter);		
					} else
					{
						// Create empty adapter
						TTAppointSectionAdapter adapter = new TTAppointSectionAdapter(this.mContext, null, MultiEmp);
						AddSection(sect.Title, adapter);
					}
														
				}
	        }


	        /// <summary>
	        /// Walks the sections, subtracting each size until the position falls inside one. A
	        /// header position returns the section key; a row position returns what the section
	        /// adapter's GetItem gives for the offset minus one. Worked with sizes 3, 1, 2:
	        /// position 5 minus 3 gives 2, minus 1 gives 1, which is row 0 of the third section.
	        /// </summary>
	        public override Java.Lang.Object GetItem(int position) {
        	    foreach(var key in this.sections.Keys) {
            	    ITTAdapter adapter = this.sections[key];
	                int size = adapter.Count + 1;

        	        // check if position inside this section
                	if(position == 0) return key;
	                if(position < size) return adapter.GetItem(position - 1);

        	        // otherwise jump into next section
                	position -= size;
	            }
        	    return null;
	        }

        	public override int Count {
            	get {
	                // Each section counts as its rows plus one header. With seven sections, this
	                // is always 7 plus the items shown for the week.
	                return this.sections.Values.Sum(adapter => adapter.Count + 1);
        	        
        	    }
	        }

    	    public override int ViewTypeCount {
        	    get {
            	    // Type 0 is the header; each section adapter gets its own block of types after
            	    // it. With the default of one type per adapter, seven sections give 8 types.
            	    return 1 + this.sections.Values.Sum(adapter => adapter.ViewTypeCount);                
	            }
    	    }

	        /// <summary>
	        /// The same position walk as GetItem. typeOffset moves past each earlier section's
	        /// types, so a row in the third section returns 1 + 1 + 1 + its own type, i.e. 3 with
	        /// default types.
	        /// </summary>
	        public override int GetItemViewType(int position) {		
        	    int typeOffset = TypeSectionHeader + 1; // start counting from here
            	
            	foreach(var key in this.sections.Keys) {
                	var adapter = this.sections[key];
	                var size = adapter.Count + 1;

        	        // check if position inside this section
                	if (position == 0) return TypeSectionHeader;
	                if (position < size) return typeOffset + adapter.GetItemViewType(position - 1);

					// otherwise jump into next section
        	        position -= size;
                	typeOffset += adapter.ViewTypeCount;                
            	}

	            return -1;
    	    }
			/// <summary>
			/// Rebuilds all sections from _adapterData before telling the list to redraw. The
			/// screen calls this right after construction, so parsing runs a second time then.
			/// </summary>
			public override void NotifyDataSetChanged(){				
				this.ClearAdapter();
				this.ParseItems(this._adapterData);				
				base.NotifyDataSetChanged();
				
			}

    	    public override bool AreAllItemsEnabled() { return true; }

	        /// <summary>
	        /// Header positions report type 0, so they are not clickable.
	        /// </summary>
	        public override bool IsEnabled (int position) {
    	        return GetItemViewType(position) != TypeSectionHeader;
	        }

    	    /// <summary>
    	    /// Uses the same position walk as GetItem. sectionIndex counts sections in enumeration
    	    /// order so it selects the matching headers entry.
    	    /// </summary>
    	    public override View GetView(int position, View convertView, ViewGroup parent) {
    	    	int sectionIndex = 0;
				foreach(var key in this.sections.Keys) {
					ITTAdapter adapter = this.sections[key];
					int size = adapter.Count + 1;
					
					// section header
					if (position == 0){
						// The trailing "*" marks today's header. It is removed from the displayed
						// text and the header gets the default background; other headers get a
						// dark grey background.
						if (headers.GetItem(sectionIndex).Last().CompareTo('*') == 0){
							// today: strip the marker
							TextView todayHeader = headers.GetView(sectionIndex, convertView, parent) as TextView;
							todayHeader.Text = todayHeader.Text.Remove(todayHeader.Text.LastIndexOf('*'));
							todayHeader.SetBackgroundColor(TTStorageHelper.TTDefaultBackgroundColor);
							return todayHeader;
						}
						
						TextView header = headers.GetView(sectionIndex, convertView, parent) as TextView;
						header.SetBackgroundColor(Color.Rgb(32, 33, 32));
						return header;
					}
					
					// Row positions are handed to the section adapter as offsets from its header.
					if (position < size) return adapter.GetView(position - 1, convertView, parent);
					
					// otherwise jump into next section
					position -= size;
					sectionIndex++;
				}
				return null;
			}
			
			public List<TTAppointmentListData> GetAdapterItems(){
				return _adapterData;
			}
			
			public Dictionary<string, ITTAdapter> GetSections(){
				return sections;
			}
			
			public override long GetItemId(int position){
				return position;
			}
		}
		
		/// <summary>
		/// One day's rows. Items are found by their row field, not their list index.
		/// </summary>
		public class TTAppointSectionAdapter : BaseAdapter, ITTAdapter {
			private Activity mContext;
			private List<TTAppointmentListData> adapterItems;
			private bool multiEmp;
			
			public TTAppointSectionAdapter(Activity c, List<TTAppointmentListData> _items, bool _multiEmp){
				mContext = c;
				
				// A null list becomes an empty one, so Count is 0 and an empty day shows only its
				// header.
				if (_items != null)
					adapterItems = _items;
				else
					adapterItems = new List<TTAppointmentListData>();
				
				multiEmp = _multiEmp;
			}
			
			public override int Count {
				get { return adapterItems.Count; }
			}
			
			/// <summary>
			/// Returns only the position. Callers that need the data use GetBaseItem instead.
			/// </summary>
			public override Java.Lang.Object GetItem(int position){
				return position;
			}
			
			/// <summary>
			/// Used by TTAppointmentListDelegate to get the tapped row's data. It returns null when
			/// no item has that row.
			/// </summary>
			public object GetBaseItem(int position){
				return adapterItems.Find(data => data.row == position);
			}
			
			public override long GetItemId(int position){
				TTAppointmentListData data = adapterItems.Find(d => d.row == position);
				return data.row + data.section;
			}
			
			public override View GetView(int position, View convertView, ViewGroup parent){
				TTAppointmentListData item = adapterItems.Find(data => data.row == position);
				
				if (item != null){
					// Reuses the recycled row layout when one is given, otherwise inflates a new
					// one.
					RelativeLayout view = convertView as RelativeLayout;
					if (view == null)
						view = mContext.LayoutInflater.Inflate(Resource.Layout.AppointmentListItem, parent, false) as RelativeLayout;
					
					Color textColor = Color.Black;
					// Custom colours are applied only when colouring is on and several employees
					// are shown. Otherwise the text stays black and the background is left as is.
					if (TTStorageHelper.colorEmpAppointments && multiEmp){
						view.SetBackgroundColor(item.bgColor);
						textColor = item.textColor;
					}
					
					TextView empLabel = view.FindViewById<TextView>(Resource.Id.empName);
					if (empLabel != null){
						// In the own view the employee label is removed from the layout. A
						// recycled view then no longer finds it, which the null check covers.
						if (multiEmp){
							empLabel.SetTextColor(textColor);
							empLabel.Text = item.empName;
						} else
							view.RemoveView(empLabel);
					}
					
					TextView fromLabel = view.FindViewById<TextView>(Resource.Id.fromTime);
					if (fromLabel != null){
						// All-day items show two label texts in place of start and end times.
						if (!item.allDay){
							fromLabel.Text = item.fromTime.ToShortTimeString();
							fromLabel.SetTextColor(textColor);
						} else {
							fromLabel.Text = TTLocaleHelper.getLocaleBase("allDay1_Label");
							fromLabel.SetTextColor(textColor);
						}
					}
					
					TextView toLabel = view.FindViewById<TextView>(Resource.Id.toTime);
					if (toLabel != null){
						if (!item.allDay){
							toLabel.Text = item.toTime.ToShortTimeString();
							toLabel.SetTextColor(textColor);
						} else {
							toLabel.Text = TTLocaleHelper.getLocaleBase("allDay2_Label");
							toLabel.SetTextColor(textColor);
						}
					}
					
					TextView descLabel = view.FindViewById<TextView>(Resource.Id.description);
					if (descLabel != null){
						descLabel.Text = item.description;
						descLabel.SetTextColor(textColor);
					}
					
					return view;
				}
				
				// Fallback when no item has this row: a recycled or fresh row layout is returned
				// with no data filled in.
				return (convertView ?? mContext.LayoutInflater.Inflate(Resource.Layout.AppointmentListItem, parent, false)) as RelativeLayout;
			}
			
			public List<TTAppointmentListData> GetAdapterItems(){
				return adapterItems;
			}
		}
		
		/// <summary>
		/// Turns list taps and long taps into calls to the tapped item's onClick. Both kinds of tap
		/// do the same thing.
		/// </summary>
		public class TTAppointmentListDelegate : ITTListDelegate {
			private List<TTAppointmentListData> source;
			private TTAppointmentListAdapter listAdapter;
			
			public TTAppointmentListDelegate(TTAppointmentListAdapter _listAdapter){
				// The stored item list is not read again here; lookups go through the adapter's
				// sections.
				source = _listAdapter.GetAdapterItems();
				listAdapter = _listAdapter;
			}
			
			public void OnItemClickM(object sender, AdapterView.ItemClickEventArgs args){
				OnItemClick(args.Parent, args.View, args.Position, args.Id);
			}
			
			public void OnLongItemClickM(object sender, AdapterView.ItemLongClickEventArgs args){
				OnItemClick(args.Parent, args.View, args.Position, args.Id);
			}
			
			/// <summary>
			/// Repeats the adapter's position walk. Header positions are skipped, and only the
			/// first section containing the position supplies an item. For example, with sections
			/// of sizes 3 and 2, position 4 passes the first section and then gives row 0 of the
			/// second.
			/// </summary>
			public void OnItemClick(AdapterView parent, View view, int position, long id){
				TTAppointmentListData selected = null;
				
				foreach (string key in listAdapter.GetSections().Keys){
					ITTAdapter adapter = listAdapter.GetSections()[key];
					int size = adapter.Count + 1;
					
					if (position != 0 && position < size && selected == null)
						selected = (TTAppointmentListData)adapter.GetBaseItem(position - 1);
					
					position -= size;
				}
				
				// Nothing happens for a header tap, or when the row lookup finds no item.
				if (selected != null && selected.onClick != null)
					selected.onClick(selected);
			}
		}
	}
}
