/*
 * Builds a leave request form as a list of tappable rows and sends it to a web service. Each row
 * opens a picker (list, sortable list, setting screen, date or time dialog), handing over its
 * inputs through the static TTActivityParameterHolder, and the picker reports back through
 * putSetting. putSetting is the single write path: it stores a raw value per tag in the values
 * dictionary and shows a display text on the row. Choosing a leave method inserts or removes the
 * conditional rows by renumbering Row values, and choosing a leave type starts a background
 * balance call whose result shows or hides the balance row. Confirm reads every value on a worker
 * thread, submits the request and, if the reply asks for it, offers to share the returned text by
 * email.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Text.Format;
using Android.Text.Method;
using System.Security.Cryptography;
using System.Text;

namespace VelreVo
{
    /// <summary>
    /// Orientation and screen-size changes are handled in place, so the activity is not recreated
    /// on rotation and the values dictionary and the inserted method rows survive a turn of the device.
    /// </summary>
    [Activity(Label = "TTLeaveRequestScreen",ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]			
    public class TTLeaveRequestScreen : TTActivity
    {
		/// <summary>
		/// Keyed by row tag, this holds the raw value, the first string of each pair given to
		/// putSetting, while the row's Value shows the second. The background calls read it on
		/// their worker threads.
		/// </summary>
		Dictionary<string,string> values;
		
		/// <summary>
		/// Progress dialog for whichever background call is running. The request call and the
		/// balance call both assign it, so a new call replaces the reference.
		/// </summary>
		ProgressDialog pid;
		
		/// <summary>
		/// The preset values passed in through the parameter holder, or null when the screen opens
		/// without one.
		/// </summary>
		TTLeaveReqScreenArgs args;
		
        // Called when the activity is first created.
        protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
			
			this.SetTitle(TTLocaleHelper.getLocaleBase ("leave_Label"));
			AddButtonToBottomBar(new TTBarButton(this,TTLocaleHelper.getLocaleBase("leaveReqConfirm_Label"),delegate(Object sender,EventArgs e) {
				requestLeave();
			}));
			
			// Cancel finishes the activity and discards everything in values.
			AddButtonToBottomBar(new TTBarButton(this,TTLocaleHelper.getLocaleBase("cancel_Label"),delegate(Object sender,EventArgs e) {
				Finish();
			}));
			
			// The holder is static, so it is cleared after reading; a later screen opened without
			// a parameter would otherwise receive this one.
			TTActivityParameter parameter = TTActivityParameterHolder.Parameter;
			if(parameter != null) {
				args = (TTLeaveReqScreenArgs)parameter;
				TTActivityParameterHolder.Parameter = null;
			}
			
			RelativeLayout layout = new RelativeLayout(this);
			
			// The row click handlers index values directly by tag, so they rely on presetData
			// having stored every tag before any tap.
			values = new Dictionary<string, string>();
			
			leaveRequest_List = new TTListView(this);
			leaveRequest_List.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.FillParent,RelativeLayout.LayoutParams.FillParent);
			
			layout.AddView(leaveRequest_List);
			
			SetContentView (layout);
			
			this.SetBottomBarVisible(true);
			
			// Only the rows added to this list show at first: leave type, method, from and to
			// dates, the optional row when enabled, and info. The balance and method rows are
			// built below but kept in fields, to be added later by methodRowLoad or
			// showBalanceRow.
			List<TTAdapterData> rows = new List<TTAdapterData>();
			
			// Each added row takes incre + 1 as its Row and then incre is advanced, so the first
			// row gets 0. Example: leave type 0, leave method 1, from date 2, to date 3.
			System.Int32 incre = -1;
			
			TTAdapterData leaveType_Row = new TTAdapterData();
			leaveType_Row.Label = TTLocaleHelper.getLocaleBase ("leavetype_Label");
			leaveType_Row.Value = "";
			leaveType_Row.Section = 0;
			leaveType_Row.Row = incre + 1;
			leaveType_Row.Tag = "leavetype";
			leaveType_Row.Clicked = delegate(object sender,EventArgs e) {
				
				// putSetting is passed as the selection callback, so whatever the picker sends
				// back must be a List<String> with at least two entries.
				TTListHelperParameters parameters = new TTListHelperParameters(leaveType_Row.Label,ListType.Leave,true,new TTListHelperScreen.OnSelected(putSetting),false,false,null,null,null);
				
				// Set right before StartActivity so the opened screen finds these parameters in
				// the holder.
				TTActivityParameterHolder.Parameter = parameters;
				
				Intent settingPicker = new Intent(this,typeof(TTListHelperScreen));
				
				StartActivity(settingPicker,true);
			};
			incre++;
			rows.Add(leaveType_Row);
			
			TTAdapterData leaveMethod_Row = new TTAdapterData();
			leaveMethod_Row.Label = TTLocaleHelper.getLocaleBase ("leavemethod_Label");
			leaveMethod_Row.Value = "";
			leaveMethod_Row.Section = 0;
			leaveMethod_Row.Row = incre + 1;
			leaveMethod_Row.Tag = "leavemethod";
			leaveMethod_Row.Clicked = delegate(object sender,EventArgs e) {
				
				TTListHelperParameters parameters = new TTListHelperParameters(leaveMethod_Row.Label,ListType.LeaveMethod,true,new TTListHelperScreen.OnSelected(putSetting),false,false,null,null,null);
				
				TTActivityParameterHolder.Parameter = parameters;
				
				Intent settingPicker = new Intent(this,typeof(TTListHelperScreen));
				
				StartActivity(settingPicker,true);
			};
			incre++;
			rows.Add(leaveMethod_Row);
			
			TTAdapterData leaveFrom_Row = new TTAdapterData();
			leaveFrom_Row.Label = TTLocaleHelper.getLocaleBase ("fromDate_Label");
			leaveFrom_Row.Value = "";
			leaveFrom_Row.Section = 0;
			leaveFrom_Row.Row = incre + 1;
			leaveFrom_Row.Tag = "fromDate";
			leaveFrom_Row.Clicked = delegate(object clickSender,EventArgs clickArgs) {
				
				// presetData always stores a short date string here, and DateTime.Parse reads it
				// with the same current culture that ToShortDateString wrote it in.
				DateTime day = DateTime.Parse(values["fromDate"]);
				
				// Android's date picker counts months from zero, so the dialog gets day.Month - 1
				// and the result adds 1 back. Example: March is passed as 2 and comes back as 2,
				// giving month 3.
				TTDatePickerDialog dialog = new TTDatePickerDialog(this,delegate(object sender,DatePickerDialog.DateSetEventArgs e) {
					
					DateTime setDate = new DateTime(e.Year,e.MonthOfYear + 1,e.DayOfMonth);
					
					String tag = leaveFrom_Row.Tag;
					List<String> vals = new List<String>();
					vals.Add(setDate.ToShortDateString());
					vals.Add(setDate.ToShortDateString());
					
					// Going through putSetting matters for the from date, because it also pushes
					// the to date forward when it would be earlier.
					putSetting(tag,vals);
				},day.Year,day.Month - 1,day.Day);
				
				dialog.Show();
			};
			incre++;
			rows.Add(leaveFrom_Row);
			
			TTAdapterData leaveTo_Row = new TTAdapterData();
			leaveTo_Row.Label = TTLocaleHelper.getLocaleBase ("toDate_Label");
			leaveTo_Row.Value = "";
			leaveTo_Row.Section = 0;
			leaveTo_Row.Row = incre + 1;
			leaveTo_Row.Tag = "toDate";
			leaveTo_Row.Clicked = delegate(object clickSender,EventArgs clickArgs) {
				
				DateTime day = DateTime.Parse(values["toDate"]);
				
				TTDatePickerDialog dialog = new TTDatePickerDialog(this,delegate(object sender,DatePickerDialog.DateSetEventArgs e) {
					
					DateTime setDate = new DateTime(e.Year,e.MonthOfYear + 1,e.DayOfMonth);
					
					String tag = leaveTo_Row.Tag;
					List<String> vals = new List<String>();
					vals.Add(setDate.ToShortDateString());
					vals.Add(setDate.ToShortDateString());
					
					putSetting(tag,vals);
				},day.Year,day.Month - 1,day.Day);
				
				dialog.Show();
			};
			incre++;
			rows.Add(leaveTo_Row);
			
			// incre is not advanced for the balance row or the method rows, so with incre at 3 the
			// balance, percent and days rows all get Row 4, the same number the next shown row
			// takes. Inserting one of them later shifts that row down.
			TTAdapterData methodBalance_row = new TTAdapterData();
			methodBalance_row.Label = TTLocaleHelper.getLocaleBase ("methodBalance_Label");
			methodBalance_row.Value = "";
			methodBalance_row.Section = 0;
			methodBalance_row.Row = incre + 1;
			methodBalance_row.Tag = "methodBalance";
			methodBalance_row.Clicked = delegate(object sender, EventArgs e) {
				
				// This row is only in the list after a balance call has succeeded, and that call
				// sets callResult, so the picker receives a result rather than null.
				TTSortableListArgs listArgs = new TTSortableListArgs(){
					title = methodBalance_row.Label,
					setting = methodBalance_row.Tag,
					selected = new TTSortableListHelper.OnSelected(putSetting),
					callResult = callResult,
					preText = values["methodBalance"]
				};
				
				TTActivityParameterHolder.Parameter = listArgs;
				
				Intent settingPicker = new Intent(this, typeof(TTSortableListHelper));
				
				StartActivity(settingPicker,true);
			};
			
			// Kept in a field because it is not in the list yet; showBalanceRow, hideBalancerow
			// and callBalanceType_Complete work with it.
			this.methodBalance_row = methodBalance_row;
			
			TTAdapterData methodPercent_row = new TTAdapterData();
			methodPercent_row.Label = TTLocaleHelper.getLocaleBase ("methodPercent_Label");
			methodPercent_row.Value = "";
			methodPercent_row.Section = 0;
			methodPercent_row.Row = incre + 1;
			methodPercent_row.Tag = "methodPercent";
			methodPercent_row.Clicked = delegate(object sender,EventArgs e) {
				
				TTActivityParameterHolder.Parameter = new TTSettingHelperParameters{
					settingType = SettingType.NumeralText,
					Title = methodPercent_row.Label,
					Tag = methodPercent_row.Tag,
					PreText = values[methodPercent_row.Tag],
					onComplete = new OnCompleted(putSetting)
				};
				
				Intent settingPicker = new Intent(this,typeof(TTSettingHelperScreen));
				
				StartActivity(settingPicker,true);
			};
			
			this.methodPercent_row = methodPercent_row;
			
			TTAdapterData methodDays_row = new TTAdapterData();
			methodDays_row.Label = TTLocaleHelper.getLocaleBase ("methodDays_Label");
			methodDays_row.Value = "";
			methodDays_row.Section = 0;
			methodDays_row.Row = incre + 1;
			methodDays_row.Tag = "methodDays";
			methodDays_row.Clicked = delegate(object sender,EventArgs e) {
				
				TTActivityParameterHolder.Parameter = new TTSettingHelperParameters{
					settingType = SettingType.DaysOfWeek,
					Title = methodDays_row.Label,
					Tag = methodDays_row.Tag,
					PreText = values[methodDays_row.Tag],
					onComplete = new OnCompleted(putSetting)
				};
				
				Intent settingPicker = new Intent(this,typeof(TTSettingHelperScreen));
				
				StartActivity(settingPicker,true);
			};
			
			this.methodDays_row = methodDays_row;
			
			TTAdapterData methodFrom_row = new TTAdapterData();
			methodFrom_row.Label = TTLocaleHelper.getLocaleBase ("methodFrom_Label");
			methodFrom_row.Value = "";
			methodFrom_row.Section = 0;
			// The from, to and hours rows sit directly under the days row. From and hours share
			// days + 1 because they are never shown together: methodRowLoad adds from and to only
			// for DaysOfWeek, and hours only for HoursOfDays.
			methodFrom_row.Row = methodDays_row.Row + 1;
			methodFrom_row.Tag = "methodFrom";
			methodFrom_row.Clicked = delegate(object clickSender,EventArgs clickArgs) {
				
				DateTime day;
				
				// An empty value means no time has been chosen yet, so the picker opens at the
				// current time.
				if(values[methodFrom_row.Tag].CompareTo("") != 0) {
					day = DateTime.Parse(values[methodFrom_row.Tag]);
				}else{
					day = DateTime.Now;
				}
				
				TimePickerDialog dialog = new TimePickerDialog(this,delegate(object sender,TimePickerDialog.TimeSetEventArgs e) {
					
					// Only the hour and minute matter. The value is stored as "H:mm", so 9:05
					// becomes "9:05" and 14:30 becomes "14:30", and DateTime.Parse later reads it
					// back as that time today.
					DateTime setDate = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,e.HourOfDay,e.Minute,0);
					
					String tag = methodFrom_row.Tag;
					List<String> vals = new List<String>();
					vals.Add(setDate.ToString("H:mm"));
					vals.Add(setDate.ToString("H:mm"));
					
					putSetting(tag,vals);
				},day.Hour,day.Minute, DateFormat.Is24HourFormat(this));
				
				dialog.Show();
			};
			
			this.methodFrom_row = methodFrom_row;
			
			TTAdapterData methodTo_row = new TTAdapterData();
			methodTo_row.Label = TTLocaleHelper.getLocaleBase ("methodTo_Label");
			methodTo_row.Value = "";
			methodTo_row.Section = 0;
			methodTo_row.Row = methodDays_row.Row + 2;
			methodTo_row.Tag = "methodTo";
			methodTo_row.Clicked = delegate(object clickSender, EventArgs clickArgs) {
				DateTime day;
				
				if(values[methodTo_row.Tag].CompareTo("") != 0) {
					day = DateTime.Parse(values[methodTo_row.Tag]);
				}else{
					day = DateTime.Now;
				}
				
				TimePickerDialog dialog = new TimePickerDialog(this,delegate(object sender,TimePickerDialog.TimeSetEventArgs e) {
					
					DateTime setDate = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,e.HourOfDay,e.Minute,0);
					
					String tag = methodTo_row.Tag;
					List<String> vals = new List<String>();
					vals.Add(setDate.ToString("H:mm"));
					vals.Add(setDate.ToString("H:mm"));
					
					putSetting(tag,vals);
				},day.Hour,day.Minute, DateFormat.Is24HourFormat(this));
				
				dialog.Show();
			};
			
			this.methodTo_row = methodTo_row;
			
			TTAdapterData methodHours_row = new TTAdapterData();
			methodHours_row.Label = TTLocaleHelper.getLocaleBase ("methodHours_Label");
			methodHours_row.Value = "";
			methodHours_row.Section = 0;
			methodHours_row.Row = methodDays_row.Row + 1;
			methodHours_row.Tag = "methodHours";
			methodHours_row.Clicked = delegate(object clickSender, EventArgs clickArgs) {
				
				DateTime day;
				
				if(values[methodHours_row.Tag].CompareTo("") != 0) {
					day = DateTime.Parse(values[methodHours_row.Tag]);
				}else{
					// With no value, the hours picker opens at 0 hours 0 minutes, and it is always
					// shown in 24-hour mode.
					day = DateTime.Parse("0:00");
				}
				
				TimePickerDialog dialog = new TimePickerDialog(this,delegate(object sender,TimePickerDialog.TimeSetEventArgs e) {
					
					DateTime setDate = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,e.HourOfDay,e.Minute,0);
					
					String tag = methodHours_row.Tag;
					List<String> vals = new List<String>();
					vals.Add(setDate.ToString("H:mm"));
					vals.Add(setDate.ToString("H:mm"));
					
					putSetting(tag,vals);
				},day.Hour,day.Minute, true);
				
				dialog.Show();
			};
			
			this.methodHours_row = methodHours_row;
								
			if(TTStorageHelper.optionalRowVisible) { 
				ToggleButton optionalSwitch = new ToggleButton(this);
				// It starts on the value presetData stores: the preset one, else off (sent as 0).
				optionalSwitch.Checked = args != null && args.optional;
				// The toggle writes values["optional"] directly, not through putSetting, so the
				// row's Value text stays empty. The sent value can therefore be "true" or "false"
				// from the toggle, "True" or "False" from a preset through bool.ToString, or empty
				// if never touched.
				optionalSwitch.CheckedChange += delegate(object sender, CompoundButton.CheckedChangeEventArgs e) {
					if(optionalSwitch.Checked) {
						values["optional"] = "true";	
					}else{
						values["optional"] = "false";
					}
				};
				TTAdapterData optional_row = new TTAdapterData{
					Label = TTLocaleHelper.getLocaleBase ("optional_Label"),
					Value = "",
					AccessoryView = optionalSwitch,
					Section = 0,
					Row = incre + 1,
					Tag = "optional"
				};
			
				incre++;
				rows.Add(optional_row);
			}
			
			TTAdapterData leaveInfo_Row = new TTAdapterData();
			leaveInfo_Row.Label = TTLocaleHelper.getLocaleBase ("leaveInfo_Label");
			leaveInfo_Row.Value = "";
			leaveInfo_Row.Section = 0;
			leaveInfo_Row.Row = incre + 1;
			leaveInfo_Row.Tag = "info";
			leaveInfo_Row.Clicked = delegate(object sender,EventArgs e) {
				
				TTActivityParameterHolder.Parameter = new TTSettingHelperParameters{
					settingType = SettingType.BigText,
					Title = leaveInfo_Row.Label,
					Tag = leaveInfo_Row.Tag,
					PreText = values[leaveInfo_Row.Tag],
					onComplete = new OnCompleted(putSetting)
				};
				
				Intent settingPicker = new Intent(this,typeof(TTSettingHelperScreen));
				
				StartActivity(settingPicker,true);
			};
			
			incre++;
			rows.Add(leaveInfo_Row);
			
			// Every method below reads this adapter back through leaveRequest_List.Adapter,
			// casting it, and changes its items list in place.
			TTListAdapter list_Adapter = new TTListAdapter(this, rows, global::VelreVo.Resource.Layout.TTSettingListRow_v2, null);
			
			TTListDelegate listDelegate = list_Adapter.GetDelegate();
			
			leaveRequest_List.Adapter = list_Adapter;
			leaveRequest_List.SetDelegate(listDelegate);
		
			list_Adapter.NotifyDataSetChanged();
			
			// Runs only after the adapter is attached, because putSetting finds rows through
			// leaveRequest_List.Adapter.
			presetData(args);
			
        }
		
		/// <summary>
		/// Adds the rows that belong to the given leave method id. An empty string leaves m at -1,
		/// and int.Parse throws on text that is not a number. Each block first raises the Row of
		/// the rows at or after the inserted row's number, then appends the row. Example without
		/// the optional and balance rows, info at 4, DaysOfWeek: the days row (4) goes in and info
		/// moves to 5; then from (5) and to (6) go in and info moves to 7.
		/// </summary>
		public void methodRowLoad(String _method) {
			int m = -1;
			if(_method.CompareTo("") != 0) {
				m = int.Parse(_method);
			}
			
			
			TTListAdapter list_Adapter = (TTListAdapter)leaveRequest_List.Adapter;
			
			List<TTAdapterData> rows = list_Adapter.GetAdapterItems();
			
			// Half-morning and half-afternoon get the percent row.
			if(m == ((int)TTLeaveMethod.HalfMorn) || m == ((int)TTLeaveMethod.HalfAfter)){
				List<TTAdapterData> after = list_Adapter.rowsAtOrAfter(methodPercent_row);
				
				foreach(TTAdapterData there in after) {
					there.Row = there.Row + 1;
				}
				
				rows.Add(methodPercent_row);
				list_Adapter.NotifyDataSetChanged();
			}
			
			
			
			// Both weekday and hours methods start with the days row. This block runs before the
			// from and hours blocks, so the number days + 1 is free for them.
			if(m == ((int)TTLeaveMethod.DaysOfWeek) || m == ((int)TTLeaveMethod.HoursOfDays)) {
				
				List<TTAdapterData> after = list_Adapter.rowsAtOrAfter(methodDays_row);
				
				foreach(TTAdapterData there in after) {
					there.Row = there.Row + 1;
				}
				
				rows.Add(methodDays_row);
				list_Adapter.NotifyDataSetChanged();
			}
			
			// From and to are inserted together, so rows below move by 2.
			if(m == ((int)TTLeaveMethod.DaysOfWeek)){
				List<TTAdapterData> after = list_Adapter.rowsAtOrAfter(methodFrom_row);
				
				foreach(TTAdapterData there in after) {
					there.Row = there.Row + 2;
				}
				
				rows.Add(methodFrom_row);
				rows.Add(methodTo_row);
				list_Adapter.NotifyDataSetChanged();
			}
			
			if(m == ((int)TTLeaveMethod.HoursOfDays)){
				List<TTAdapterData> after = list_Adapter.rowsAtOrAfter(methodHours_row);
				
				foreach(TTAdapterData there in after) {
					there.Row = there.Row + 1;
				}
				
				rows.Add(methodHours_row);
				list_Adapter.NotifyDataSetChanged();
			}
		}
	
		/// <summary>
		/// Removes the rows that methodRowLoad added for the given method, in reverse order.
		/// Method-specific rows go first and the days row last, and the rows strictly after each
		/// removed row are renumbered down. It must be given the previous method, before
		/// methodRowLoad runs with the new one.
		/// </summary>
		public void methodRowRestore(String _currentMethodState) {
			
			int cmState = -1;
			
			if(_currentMethodState.CompareTo("") != 0) {
				cmState = int.Parse(_currentMethodState);
			}
			
			
			TTListAdapter list_Adapter = (TTListAdapter)leaveRequest_List.Adapter;
			
			List<TTAdapterData> rows = list_Adapter.GetAdapterItems();
			
			if(cmState == ((int)TTLeaveMethod.HalfMorn) || cmState == ((int)TTLeaveMethod.HalfAfter)) {
				
				// The percent and days rows carry the same Row number, so the rows after the days
				// row are the ones after the percent row.
				List<TTAdapterData> after = list_Adapter.rowsAfter(methodDays_row);
					
				foreach(TTAdapterData there in after) {
					there.Row = there.Row - 1;
				}
				
				rows.Remove(methodPercent_row);
				list_Adapter.NotifyDataSetChanged();
			}
			
			if(cmState == ((int)TTLeaveMethod.DaysOfWeek)) {
				
				// Rows after the to row move up by 2 for the two rows removed. Continuing the
				// example, info goes from 7 to 5, and the days block below takes it to 4.
				List<TTAdapterData> after = list_Adapter.rowsAfter(methodTo_row);
					
				foreach(TTAdapterData there in after) {
					there.Row = there.Row - 2;
				}
				
				rows.Remove(methodFrom_row);
				rows.Remove(methodTo_row);
				list_Adapter.NotifyDataSetChanged();
			}
			
			if(cmState == ((int)TTLeaveMethod.HoursOfDays)) {
				
				List<TTAdapterData> after = list_Adapter.rowsAfter(methodHours_row);
					
				foreach(TTAdapterData there in after) {
					there.Row = there.Row - 1;
				}
				
				rows.Remove(methodHours_row);
				list_Adapter.NotifyDataSetChanged();
			}
			
			// Runs after the from, to or hours rows are gone, so only the rows below the days row
			// itself are renumbered.
			if(cmState == ((int)TTLeaveMethod.DaysOfWeek) || cmState == ((int)TTLeaveMethod.HoursOfDays)) {
				
				List<TTAdapterData> after = list_Adapter.rowsAfter(methodDays_row);
					
				foreach(TTAdapterData there in after) {
					there.Row = there.Row - 1;
				}
				
				rows.Remove(methodDays_row);
				list_Adapter.NotifyDataSetChanged();
			}
		}
		
		/// <summary>
		/// With no args, the defaults are tomorrow for both dates and Monday to Friday for the
		/// weekday row. The "0011111" code is paired with the five short day names. Every tag is
		/// written here so later reads through values[...] find a key; a preset leave type comes
		/// last, because it starts the balance call, which reads values on its own thread.
		/// </summary>
		public void presetData(TTLeaveReqScreenArgs args) {
		
			if(args != null) {
				putSetting("leavemethod",new List<String>{args.methodID.ToString(), args.methodName});
				putSetting("fromDate",new List<String>{args.fromDate.ToShortDateString(), args.fromDate.ToShortDateString()});
				putSetting("toDate",new List<String>{args.toDate.ToShortDateString(), args.toDate.ToShortDateString()});
				putSetting("optional",new List<String>{args.optional.ToString(), args.optional.ToString()});
				putSetting("info",new List<String>{args.info, args.info});
				putSetting("methodPercent",new List<String>{"",""});
				putSetting("methodDays",new List<String>{"",""});
				putSetting("methodFrom",new List<String>{"",""});
				putSetting("methodTo",new List<String>{"",""});
				putSetting("methodHours",new List<String>{"",""});
				putSetting("methodBalance",new List<String>{"",""});
				putSetting("leavetype",new List<String>{args.typeID.ToString(), args.typeName});
			}else{
				String tempDaysWeek = TTLocaleHelper.getLocaleBase ("monday_short") + "," +
					TTLocaleHelper.getLocaleBase ("tuesday_short") + "," +
					TTLocaleHelper.getLocaleBase ("wednesday_short") + "," +
					TTLocaleHelper.getLocaleBase ("thursday_short") + "," +
					TTLocaleHelper.getLocaleBase ("friday_short");
				
				putSetting("leavetype",new List<String>{"",""});
				putSetting("leavemethod",new List<String>{"",""});
				
				// values holds no toDate yet at this point, so the from date's push-forward check
				// is skipped, and the to date is set on its own next.
				putSetting("fromDate",new List<String>{DateTime.Now.AddDays (1).ToShortDateString(),
					DateTime.Now.AddDays (1).ToShortDateString()
				});
				
				putSetting("toDate",new List<String>{DateTime.Now.AddDays (1).ToShortDateString(),
					DateTime.Now.AddDays (1).ToShortDateString()
				});
				
				putSetting("optional",new List<String>{"",""});
				putSetting("info",new List<String>{"",""});
				putSetting("methodPercent",new List<String>{"",""});
				putSetting("methodDays",new List<String>{"0011111", tempDaysWeek});
				putSetting("methodFrom",new List<String>{"",""});
				putSetting("methodTo",new List<String>{"",""});
				putSetting("methodHours",new List<String>{"",""});
				putSetting("methodBalance",new List<String>{"",""});
				
			}
		}
		
		/// <summary>
		/// Stores one setting. _value must be a List&lt;String&gt; of two strings: index 0 is the
		/// raw value kept in values and sent to the service, and index 1 is the text shown on the
		/// row. The row is looked up among the shown items first. If it is not shown, it falls back
		/// to the method row fields, so a hidden method row keeps its text for when it is inserted.
		/// </summary>
		public void putSetting(String setting,object _value) {
			
			List<String> valPair = (List<String>)_value;
			
			TTListAdapter item_List = (TTListAdapter)leaveRequest_List.Adapter;
			
			List<TTAdapterData> items = item_List.GetAdapterItems();
			
			TTAdapterData input_Row = items.Find (delegate (TTAdapterData d) {
				if(d.Tag == setting) { return true; }else{return false;}
			});
			
			if(input_Row == null) {
				if(methodPercent_row.Tag == setting) {
					input_Row = methodPercent_row;
				}else if(methodDays_row.Tag == setting) {
					input_Row = methodDays_row;
				}else if(methodFrom_row.Tag == setting) {
					input_Row = methodFrom_row;
				}else if(methodTo_row.Tag == setting) {
					input_Row = methodTo_row;
				}else if(methodHours_row.Tag == setting) {
					input_Row = methodHours_row;
				}
			}
			
			
			if(input_Row != null) {
				input_Row.Value = valPair[1];
			}
			
			// A new from date moves the to date when the to date is empty or earlier. Example:
			// from the 10th with to on the 8th sets to the 10th. The nested call is for toDate, so
			// it does not cascade further.
			if(setting.CompareTo("fromDate") == 0) {
				if(valPair[1].CompareTo("") != 0 && values.ContainsKey("toDate")) {
					DateTime firstD = DateTime.Parse(valPair[1]);

					if(values["toDate"].CompareTo("") == 0) {
						putSetting("toDate",new List<String>{firstD.ToShortDateString(),firstD.ToShortDateString()});
					}else{
					
						DateTime secondD = DateTime.Parse(values["toDate"]);
						
						if(firstD > secondD) {
							putSetting("toDate",new List<String>{firstD.ToShortDateString(),firstD.ToShortDateString()});
						}
					}
				}
			}
			
			// values still holds the previous method here, because the new value is written only
			// below. The old rows are therefore removed before the new method's rows are added;
			// writing first would remove the wrong set.
			if(setting.CompareTo("leavemethod") == 0) {
				if(values.ContainsKey("leavemethod")){
					methodRowRestore(values["leavemethod"]);
				}
				
				methodRowLoad(valPair[0]);
			}
			
			// Removing and then adding keeps one entry per tag, whether or not the tag existed
			// before.
			if(values.ContainsKey(setting)) {
				values.Remove(setting);
			}
			
			values.Add(setting,valPair[0]);
			
			// An empty leave type, as used when resetting, starts no call. The call starts after
			// values is updated, so the worker reads the new type.
			if(setting.CompareTo("leavetype") == 0 && valPair[0].CompareTo("") != 0) {
				balanceTypeCall();
			}
			
			item_List.NotifyDataSetChanged();
		}
		
		/// <summary>
		/// Shows progress and disables the list and bottom bar, so nothing edits values while the
		/// worker reads it. callRequestLeave_Completed turns them back on.
		/// </summary>
		public void requestLeave()
        {
			pid = TTAsyncHelper.GetProgressDialog(this,TTLocaleHelper.getLocaleBase ("request_INDICATOR"));
			pid.Show();
			this.leaveRequest_List.Enabled = false;
			SetBottomBarEnabled(false);
						
			TTAsyncHelper.makeAsyncCall(new DoWorkEventHandler(callRequestLeave_Async),
				new RunWorkerCompletedEventHandler(callRequestLeave_Completed));
        }
		
		/// <summary>
		/// Same locking as requestLeave; callBalanceType_Complete releases it.
		/// </summary>
		public void balanceTypeCall() {
			
			pid = TTAsyncHelper.GetProgressDialog(this,TTLocaleHelper.getLocaleBase ("requestBalance_INDICATOR"));
			pid.Show();
			this.leaveRequest_List.Enabled = false;
			SetBottomBarEnabled(false);
						
			TTAsyncHelper.makeAsyncCall(new DoWorkEventHandler(callBalanceType_Async),
				new RunWorkerCompletedEventHandler(callBalanceType_Complete));
		}
		
		/// <summary>
		/// Makes room by raising the Row of the rows at or after the balance row's number, then
		/// appends it. It does not check whether the row is already present;
		/// callBalanceType_Complete calls hideBalancerow first.
		/// </summary>
		private void showBalanceRow() {
			TTListAdapter adapter = (TTListAdapter)leaveRequest_List.Adapter;
			
			List<TTAdapterData> items = adapter.rowsAtOrAfter(methodBalance_row);
			
			foreach(TTAdapterData item in items) {
				item.Row++;
			}
			
			adapter.GetAdapterItems().Add (methodBalance_row);
			adapter.NotifyDataSetChanged();
		}
		
		/// <summary>
		/// Does nothing when the row is not shown; otherwise the rows strictly after it move up by
		/// one.
		/// </summary>
		private void hideBalancerow() {
			TTListAdapter adapter = (TTListAdapter)leaveRequest_List.Adapter;
			
			if(adapter.GetAdapterItems().Contains(methodBalance_row)) {
				
				List<TTAdapterData> items = adapter.rowsAfter(methodBalance_row);
			
				foreach(TTAdapterData item in items) {
					item.Row--;
				}
			
				adapter.GetAdapterItems().Remove(methodBalance_row);
				adapter.NotifyDataSetChanged();
			}
		}
		
		/// <summary>
		/// Reads every tag from values. This relies on presetData having stored all of them,
		/// because a missing key would throw, fall into the generic catch and cancel the call
		/// with only the exception's message.
		/// </summary>
		private void callRequestLeave_Async(Object sender, DoWorkEventArgs e) {
			            
			BackgroundWorker backWorker = (BackgroundWorker)sender;

            try
            {
				
				TTLeaveRequestCallParameters paras = new TTLeaveRequestCallParameters();
				// Passes the last balance result along, which stays null if no balance call has
				// succeeded.
				paras.callResult = callResult;
				paras.fromDate = values["fromDate"];
				paras.toDate = values["toDate"];
				paras.info = values["info"];
				paras.leaveMethod = values["leavemethod"];
				paras.leaveType = values["leavetype"];
				paras.methodBalance = values["methodBalance"];
				paras.methodDays = values["methodDays"];
				paras.methodFrom = values["methodFrom"];
				paras.methodHours = values["methodHours"];
				paras.methodPercent = values["methodPercent"];
				paras.methodTo = values["methodTo"];
				paras.optional = values["optional"];

                // A blocking web service call; it runs here because this handler executes on the
                // worker thread.
                TTLeaveRequestCallResult result = TTWebserviceCallHelper.LeaveRequestCall(paras);

                e.Result = result;

            }
            catch (TTWebServiceException ex)
            {
				// Alerts go through RunOnUiThread because this code is on the worker thread.
				RunOnUiThread(delegate(){
					TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("leave_Label"));
				});
                // Setting e.Cancel makes the completed handler see Cancelled and skip reading a
                // result.
                e.Cancel = true;
				backWorker.CancelAsync();
            }
            catch (TTValueMissingException) {
				
				RunOnUiThread(delegate() {
					TTMessageHelper.popSimpleAlert(TTLocaleHelper.getLocaleBase ("incompleteForm_ERROR"), TTLocaleHelper.getLocaleBase("leave_Label"));
				});
				e.Cancel = true;
				backWorker.CancelAsync();
			}
			catch (Exception ex)
            {
				RunOnUiThread(delegate(){
					TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("leave_Label"));
				});
                e.Cancel = true;
            }
		}
		
		private void callRequestLeave_Completed(Object sender, RunWorkerCompletedEventArgs e) {
			// The progress dialog and the locks are released whether the call succeeded or not.
			RunOnUiThread(delegate() {
				pid.Dismiss();
				this.leaveRequest_List.Enabled = true;
				SetBottomBarEnabled(true);
			});
			
			if(!e.Cancelled)
            {
				TTLeaveRequestCallResult result = e.Result as TTLeaveRequestCallResult;
				
				// When the reply asks for mail, the user is offered the returned text to send.
				// Either answer shows the success toast and finishes the activity.
				if(result.Mail == true){
						// Kept in a field so the delayed send delegate can read it.
						mailRequestText = result.MailText;
						
						RunOnUiThread(delegate() {
							AlertDialog.Builder builder = new AlertDialog.Builder(this);
							builder.SetMessage(TTLocaleHelper.getLocaleBase("leaveEmailSend_CONFIRM"));
							builder.SetPositiveButton (TTLocaleHelper.getLocaleBase ("yes_Label"), delegate(object d, DialogClickEventArgs ev) {
								TTMessageHelper.popSimpleToast(TTLocaleHelper.getLocaleBase ("leaveReqToast_SUCCESS"));
								
								Handler mHandler = new Handler();
								
								// The send intent starts after 2000 ms through the Handler, while
								// Finish runs immediately after posting.
								mHandler.PostDelayed(delegate() {
									
									// ActionSend with a plain text type lets the user choose an
									// app, with the subject and body prefilled.
									Intent em_Intent = new Intent(Android.Content.Intent.ActionSend);
									em_Intent.PutExtra (Android.Content.Intent.ExtraSubject, TTLocaleHelper.getLocaleBase ("mailLeaveSubject_Text"));
									em_Intent.SetType ("text/plain");
									em_Intent.PutExtra (Android.Content.Intent.ExtraText, mailRequestText);
									
									StartActivity(em_Intent,false);
								},2000);
								
								Finish();
							});
							builder.SetNegativeButton (TTLocaleHelper.getLocaleBase ("no_Label"), delegate(object d, DialogClickEventArgs ev) {
								TTMessageHelper.popSimpleToast (TTLocaleHelper.getLocaleBase ("leaveReqToast_SUCCESS"));
								Finish();	
							});
							AlertDialog dialog = builder.Create();
							
							dialog.Show();
						});
				}else{
						TTMessageHelper.popSimpleToast (TTLocaleHelper.getLocaleBase ("leaveReqToast_SUCCESS"));
						Finish ();
				}
				
			}
		}
		
		/// <summary>
		/// The balance request carries only the leave type and the method from value. Both error
		/// paths show the same balance alert and cancel.
		/// </summary>
		private void callBalanceType_Async(Object sender, DoWorkEventArgs e) {
			try
			{
				
				TTLeaveRequestCallParameters paras = new TTLeaveRequestCallParameters();
				paras.methodFrom = values["methodFrom"];
				paras.leaveType = values["leavetype"];
				
				TTLeaveBalanceCallResult result = TTWebserviceCallHelper.GetBalanceCall(paras);
		
				e.Result = result;
			}
			catch (TTWebServiceException)
			{
				e.Cancel = true;
				
				RunOnUiThread(delegate() {
					TTMessageHelper.popSimpleAlert(this,TTLocaleHelper.getLocaleBase ("balanceLoad_ERROR"),TTLocaleHelper.getLocaleBase ("leave_Label"));
				});
			}
			catch(Exception)
			{
				e.Cancel = true;
				RunOnUiThread(delegate() {
					TTMessageHelper.popSimpleAlert(this,TTLocaleHelper.getLocaleBase ("balanceLoad_ERROR"),TTLocaleHelper.getLocaleBase ("leave_Label"));
				});
			}
		}
		
		/// <summary>
		/// Unlike the request handler, this one touches the dialog and views directly. On success
		/// it stores the result, clears the balance value and hides the row, then shows it again
		/// unless BalanceType is 0 or 10.
		/// </summary>
		private void callBalanceType_Complete(Object sender, RunWorkerCompletedEventArgs e) {
			pid.Dismiss();
			this.leaveRequest_List.Enabled = true;
			SetBottomBarEnabled(true);
			
			if(!e.Cancelled) {
				TTLeaveBalanceCallResult result = (TTLeaveBalanceCallResult)e.Result;
				
				// Kept for the balance row's picker and for the leave request call.
				callResult = result;
				
				// Clearing comes before hiding, so a shown balance row also has its text cleared.
				putSetting ("methodBalance", new List<String>{"",""});
				hideBalancerow();
				
				if(result.BalanceType != 0 && result.BalanceType != 10) {
					showBalanceRow();
				}
				
				// For BalanceType 3, every rule is preselected: the Ids are joined with commas and
				// the trailing comma is removed. Example: rules 4, 7 and 9 give "4,7,9", displayed
				// as the count 3 and the label.
				if( result.BalanceType == 3) {
					Int32 counter = 0;
					StringBuilder builder = new StringBuilder();
					foreach(TTLeaveBalanceRule rule in result.rules) {
						builder.Append(rule.Id + ",");
						counter++;
					}
					
					String newVal = builder.ToString();
					newVal = newVal.Remove(newVal.LastIndexOf(','),1);
					
					putSetting ("methodBalance", new List<String>{newVal, counter + " " + TTLocaleHelper.getLocaleBase ("ruleSelect_Label")});
				}
			}else{
				// On failure the leave method is reset. putSetting removes the previous method's
				// rows, and methodRowLoad with "" adds none.
				putSetting ("leavemethod", new List<String>{"",""});
			}
		}
		
		/// <summary>
		/// The conditional rows are built once in OnCreate and added to or removed from the adapter
		/// list on demand. putSetting can still update the method rows while they are hidden.
		/// </summary>
		TTAdapterData methodBalance_row;
		
		TTAdapterData methodPercent_row;
				
		TTAdapterData methodDays_row;
		
		TTAdapterData methodFrom_row;
		
		TTAdapterData methodTo_row;
	
		TTAdapterData methodHours_row;
		
		/// <summary>
		/// The last successful balance result, null until a balance call succeeds.
		/// </summary>
		TTLeaveBalanceCallResult callResult;
		
		/// <summary>
		/// Its adapter is the TTListAdapter built in OnCreate; rows and values are reached through
		/// it.
		/// </summary>
		TTListView leaveRequest_List;
		
		/// <summary>
		/// The text returned by a successful request that asked for mail, used as the body of the
		/// send intent.
		/// </summary>
		String mailRequestText;
    }
}
