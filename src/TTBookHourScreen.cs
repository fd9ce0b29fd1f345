/*
 * An Android screen for creating, editing or deleting a single hour booking. The screen is a list
 * of tagged rows: activity, project, customer, date, hours, from/to times, fact hours and info.
 * OnCreate builds these rows, picking which ones to include from the booking mode in
 * TTStorageHelper. It then fills them through presetData, using the arguments passed in
 * TTActivityParameterHolder. Every edit, whether from a picker, a helper screen or a long press,
 * goes through putSetting or RemoveSetting. These keep the raw values in a dictionary and the
 * display text on the rows. The bottom-bar buttons run a web-service call on a BackgroundWorker,
 * then close the screen on success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Text.Format;



namespace VelreVo
{
    /// <summary>
    /// With these ConfigurationChanges the activity handles keyboard, orientation and screen-size
    /// changes itself. Android therefore does not recreate it on rotation: OnCreate does not run
    /// again, and the values, rows and open time section stay as they are.
    /// </summary>
    [Activity(Label = "BookHourScreen",ConfigurationChanges=Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class TTBookHourScreen : TTActivity
    {
        /// <summary>
        /// putSetting, RemoveSetting and TimeOpen all reach the rows through this view's adapter.
        /// The view must therefore have its adapter before presetData or any picker callback runs.
        /// </summary>
        private TTListView bookhour_listview;
        /// <summary>
        /// The from/to rows are kept in fields so TimeOpen can insert and remove them later. Both
        /// stay null when the booking mode is Hours, and the time click handlers are attached only
        /// when both exist.
        /// </summary>
        private TTAdapterData fromTime_row;
        private TTAdapterData toTime_row;
        /// <summary>
        /// This progress dialog is shared between a start method and its Completed handler. Each
        /// start method replaces it, and the Completed handler dismisses whichever one is current.
        /// </summary>
        private ProgressDialog pid;

        /// <summary>
        /// Raw values keyed by row Tag: an ID for activity, project and customer, and the formatted
        /// text for the others. These values, not the row display texts, are what GetValue returns
        /// and what the web-service calls send.
        /// </summary>
        private Dictionary<String, String> values = new Dictionary<string, string>();

        /// <summary>
        /// This holds the caller's arguments. In edit mode, the date picker falls back to
        /// preset.date when the date has been cleared.
        /// </summary>
        private TTBookScreenArgs preset;
        private Boolean editMode;
        private Boolean readOnly;

        /// <summary>
        /// These are read by the edit and delete calls. presetData sets them from the arguments, or
        /// to 0 when there are none.
        /// </summary>
        private int weekID;
        private int bookID;
        /// <summary>
        /// This flag is raised only while TimeOpen itself sets timeSwitch.Checked. It lets the
        /// CheckedChange handler tell that change apart from a tap by the user.
        /// </summary>
        private bool noUserCheck;
       
		private ToggleButton timeSwitch;
        /// <summary>
        /// Backing flag for TimeOpen, meaning the from/to rows are currently in the list. It starts
        /// false.
        /// </summary>
        private bool _timeOpen;

        /// <summary>
        /// This becomes false for a read-only booking. Every row is then created disabled.
        /// </summary>
        private bool rowInteractable = true;
        
        /// <summary>
        /// Order matters in this method. The arguments are read first, because readOnly and
        /// editMode decide the bottom bar and whether rows are enabled. The rows are then built and
        /// numbered. The adapter is attached and hidden rows are removed. Only after that does
        /// presetData fill the values, because putSetting looks up rows through the adapter.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
            this.SetTitle(TTLocaleHelper.getLocaleBase("bookHour_Label"));
			RelativeLayout layout = new RelativeLayout (this);
			layout.LayoutParameters = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);
			
            // The caller hands the arguments over through a static holder rather than through the
            // Intent. A null value means a new booking.
            TTBookScreenArgs args = (TTBookScreenArgs)TTActivityParameterHolder.Parameter;
            if (args != null)
            {
                preset = args;
                editMode = args.editMode;
                readOnly = args.readOnly;
            }
            // The holder is cleared so a later screen that reads it does not get these arguments
            // again.
            TTActivityParameterHolder.Parameter = null;

            // Edit mode offers Save and Delete, and a new booking offers Book and Cancel. In
            // read-only mode the bar is hidden and no action can be started.
            if (!readOnly)
            {
                    if(editMode){
                        TTBarButton editBar = new TTBarButton(this, TTLocaleHelper.getLocaleBase("save_Label"),(sender, e) =>
                        {
                            editHours();
                        });
                        AddButtonToBottomBar(editBar);
                        SetBottomBarVisible(true);

                        // Delete asks for confirmation first. Only the Yes button runs deleteBook,
                        // and No just closes the dialog.
                        TTBarButton deleteBar = new TTBarButton(this, TTLocaleHelper.getLocaleBase("delete_Label"), (sender, e) =>
                        {
                            AlertDialog.Builder builder = new AlertDialog.Builder(this);
                            builder.SetMessage(TTLocaleHelper.getLocaleBase("deleteBook_CONFIRM"));
                            builder.SetPositiveButton(TTLocaleHelper.getLocaleBase("yes_Label"), (d, ev) =>
                            {
                                deleteBook();
                            });
                            builder.SetNegativeButton(TTLocaleHelper.getLocaleBase("no_Label"), (i, s) =>
                            {
                                //do nothing
                            });
                            builder.Create().Show();
                        });
                        AddButtonToBottomBar(deleteBar);
                        SetBottomBarVisible(true);
                    }else{
			            TTBarButton booking = new TTBarButton(this, TTLocaleHelper.getLocaleBase("book_Label"),(sender, e) =>
				        {
                            bookHours();
                        });
    		            TTBarButton cancel = new TTBarButton(this, TTLocaleHelper.getLocaleBase("cancel_Label"),(sender, e) =>
			            {
                            Finish();
                        });
    		            
		                AddButtonToBottomBar(booking);
		                AddButtonToBottomBar(cancel);
		                SetBottomBarVisible(true);
                    }
		        } else {
                // Read-only mode disables the rows. timeSwitch is also disabled further down
                // through !readOnly.
                rowInteractable = false;
                SetBottomBarVisible(false);
            }
            //activity
            int rowCounter = 0;
            // Rows are collected here in the order they are built. The adapter receives this list,
            // and later code adds and removes rows in the same list.
            List<TTAdapterData> mapList = new List<TTAdapterData>();
            TTAdapterData activity_Row = new TTAdapterData();
            activity_Row.Label = TTLocaleHelper.getLocaleBase("activity_Label");
            // The first three rows take their row numbers from TTStorageHelper, not from
            // rowCounter. rowCounter still counts them, so the date row gets 3.
            activity_Row.Row = TTStorageHelper.actRow;
            activity_Row.Value = "";
            activity_Row.Tag = "activity";
            activity_Row.Enabled = rowInteractable;
            // A long press on any row asks whether to clear it. See OnLongClick.
            activity_Row.LongClick = (sender, e) => {
                OnLongClick(sender, e);
            };
            activity_Row.Clicked = ((sender, e) =>
            {
                Intent intent = new Intent(BaseContext, typeof(TTListHelperScreen));
                // The parameter is set just before StartActivity so the list helper screen can
                // read it. The current activity, project and customer IDs are passed along with
                // it.
                TTActivityParameterHolder.Parameter = new TTListHelperParameters
                {
                    _title = activity_Row.Label,
                    favorite = true,
                    infoReturn = false,
                    selected = putSetting,
                    setting = ListType.Activity,
                    actID = GetValue("activity"),
                    prjID = GetValue("project"),
                    custID = GetValue("customer")


                };
                StartActivity(intent, true);
            });
            mapList.Add(activity_Row);
            rowCounter++;
            //project
            TTAdapterData project_Row = new TTAdapterData();
            project_Row.Label = TTLocaleHelper.getLocaleBase("project_Label");
            project_Row.Row = TTStorageHelper.prjRow;
            project_Row.Value = "";
            project_Row.Tag = "project";
            project_Row.LongClick = (sender, e) => {
                OnLongClick(sender, e);
            };
            project_Row.Enabled = rowInteractable;
            project_Row.Clicked = ((sender, e) =>
            {
                Intent intent = new Intent(BaseContext, typeof(TTListHelperScreen));
                TTActivityParameterHolder.Parameter = new TTListHelperParameters
                {
                    _title = project_Row.Label,
                    favorite = true,
                    infoReturn = false,
                    selected = putSetting,
                    setting = ListType.Project,

                    actID = GetValue("activity"),
                    prjID = GetValue("project"),
                    custID = GetValue("customer")


                };
                StartActivity(intent, true);
            });
            mapList.Add(project_Row);
            rowCounter++;
            //customer
            TTAdapterData cust_Row = new TTAdapterData();
            cust_Row.Label = TTLocaleHelper.getLocaleBase("cust_Label");
            cust_Row.Row = TTStorageHelper.custRow;
            cust_Row.Value = "";
            cust_Row.Tag = "customer";
            cust_Row.Enabled = rowInteractable;
            cust_Row.LongClick = (sender, e) => {
                OnLongClick(sender, e);
            };
            cust_Row.Clicked = ((sender, e) =>
            {
                Intent intent = new Intent(BaseContext, typeof(TTListHelperScreen));
                TTActivityParameterHolder.Parameter = new TTListHelperParameters
                {
                    _title = cust_Row.Label,
                    favorite = true,
                    infoReturn = false,
                    selected = putSetting,
                    setting = ListType.Customer,
                    actID = GetValue("activity"),
                    prjID = GetValue("project"),
                    custID = GetValue("customer")
                };
                StartActivity(intent, true);
            });
            mapList.Add(cust_Row);
            rowCounter++;
            //date
            TTAdapterData date_Row = new TTAdapterData();
            date_Row.Label = TTLocaleHelper.getLocaleBase("date_Label");
            // Each row below takes the running rowCounter as its row number. The counter
            // goes up once for every row that is added, whether or not the bar above it shows.
            date_Row.Row = rowCounter;
            // The values dictionary is still empty at this point, because presetData runs at the
            // end of OnCreate. So this is always "", and the real date arrives through putSetting.
            date_Row.Value = GetValue("date");
            date_Row.Tag = "date";
            date_Row.LongClick = (sender, e) => {
                OnLongClick(sender, e);
            };
            date_Row.Enabled = rowInteractable;
            date_Row.Clicked = ((clickSender, clickArgs) =>
            {
                // An empty date (cleared by a long press) makes the picker open on today.
                DateTime newdate = GetValue(date_Row.Tag).CompareTo("") != 0 ? DateTime.Parse(GetValue(date_Row.Tag)) : DateTime.Today;

                // Android's DatePicker counts months from 0. That is why Month - 1 is passed here,
                // and why the callback below adds 1 back. For example, March is passed as 2 and
                // returned as 2, which becomes month 3.
                TTDatePickerDialog picker = new TTDatePickerDialog(this, (object sender, DatePickerDialog.DateSetEventArgs e) =>
                {
                    DateTime parsedDateTime = new DateTime(e.Year, e.MonthOfYear + 1, e.DayOfMonth);
                    string _setting = date_Row.Tag;
                    List<String> _values = new List<string>();
                    // A date has no separate ID. The same short date string is stored as the raw
                    // value and shown as the row text.
                    _values.Add(parsedDateTime.ToShortDateString());
                    _values.Add(parsedDateTime.ToShortDateString());
                    putSetting(_setting, _values);
                }, newdate.Year, newdate.Month - 1, newdate.Day);

                if (this.editMode)
                {
                    // date_Row.Value is the short date string that putSetting set, so it parses in
                    // the same culture. A cleared date keeps the week of the booking's own date.
                    DateTime _date = date_Row.Value.CompareTo("") != 0 ? DateTime.Parse(date_Row.Value) : preset.date;
                    DateTime firstDOW = TTDateHelper.GetFirstDayOfWeek(_date);

                    DateTime lastDOW = TTDateHelper.GetLastDayOfWeek(_date);
                    
                    // When editing, the picker only allows days from the first to the last day of
                    // the booking's week. A booking cannot be moved outside its week.
                    picker.minDate = firstDOW;
                    picker.maxDate = lastDOW;

                }  //restrictie datum in edit
                picker.Show();
            });
            mapList.Add(date_Row);
            rowCounter++;
            //timing
            if (TTStorageHelper.authorizeBookType == TTStorageHelper.TTBookAuthType.All || TTStorageHelper.authorizeBookType == TTStorageHelper.TTBookAuthType.Hours)
            {
                TTAdapterData hours_Row = new TTAdapterData();
                hours_Row.Label = TTLocaleHelper.getLocaleBase("hours_Label");
                hours_Row.Row = rowCounter;
                hours_Row.Value = "";
                hours_Row.Tag = "hours";
                hours_Row.Enabled = rowInteractable;
                hours_Row.LongClick = (sender, e) => {
                    OnLongClick(sender, e);
                };
                hours_Row.Clicked = ((clickSender, clickArgs) =>
                {
                    DateTime newdate;

                    if (GetValue(hours_Row.Tag).CompareTo("") != 0)
                    {
                        // The stored value has the "H:mm" form written by the callback below, for
                        // example "7:30". It parses back to hour 7 and minute 30, which become the
                        // picker's start position.
                        newdate = DateTime.Parse(GetValue(hours_Row.Tag));
                    }
                    else
                    {
                        // With no hours yet, the picker opens at 0:00 instead of the current time,
                        // because this value is a duration rather than a clock time.
                        newdate = DateTime.Parse("0:00");
                    }


                    TimePickerDialog picker = new TimePickerDialog(this, (object sender, TimePickerDialog.TimeSetEventArgs e) =>
                    {
                        // Only the hour and minute matter here. Today's date is used just to build
                        // a DateTime, and the "H:mm" format drops it.
                        DateTime parsedDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, e.HourOfDay, e.Minute, 0);
                        string _setting = hours_Row.Tag;
                        List<String> _values = new List<string>();
                        // The format "H:mm" has no leading zero on the hour, and the picker below
                        // is always 24-hour. A choice of 8 hours 15 minutes is stored and shown as
                        // "8:15".
                        _values.Add(parsedDateTime.ToString("H:mm"));
                        _values.Add(parsedDateTime.ToString("H:mm"));
                        putSetting(_setting, _values);
                    }, newdate.Hour, newdate.Minute, true);
                    picker.Show();
                });
                mapList.Add(hours_Row);
                rowCounter++;



            }

            // Only the All mode has the switch. The from/to rows are created here but kept out of
            // mapList until TimeOpen opens them.
            if (TTStorageHelper.authorizeBookType == TTStorageHelper.TTBookAuthType.All)
            {
                //show/hide switch
                timeSwitch = new ToggleButton(this);
                // The switch starts closed. presetData opens it for a preset booking whose times
                // flag is set.
                timeSwitch.Checked = false;
                timeSwitch.Enabled = !readOnly;
                // A tap by the user opens or closes the time rows through TimeOpen. When TimeOpen
                // changes Checked itself, noUserCheck is raised and this handler does nothing.
                timeSwitch.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                {
                    if (!this.noUserCheck)
                    {
                        TimeOpen = timeSwitch.Checked;
                    }
                };
                TTAdapterData time_Switch = new TTAdapterData
                {
                    Label = TTLocaleHelper.getLocaleBase("times_Label"),
                    Section = 0,
                    Row = rowCounter,
                    Tag = "times",
                    AccessoryView = timeSwitch,
                    Enabled = rowInteractable,
                    BackgroundColor = Color.LightGray
                };
                mapList.Add(time_Switch);
                rowCounter++;


                // fromTime_row takes the number right after the switch, and toTime_row the one
                // after that. Both are left out of mapList, so the rows that follow reuse these
                // numbers until TimeOpen shifts them up by two.
                fromTime_row = new TTAdapterData
                {
                    Label = TTLocaleHelper.getLocaleBase("fromTime_Label"),
                    Section = 0,
                    Row = rowCounter,
                    Tag = "fromTime",
                    Value = "",
                    LongClick = OnLongClick,
                    Enabled = rowInteractable
                };

                toTime_row = new TTAdapterData
                {
                    Label = TTLocaleHelper.getLocaleBase("toTime_Label"),
                    Section = 0,
                    Row = rowCounter + 1,
                    Tag = "toTime",
                    Value = "",
                    Enabled = rowInteractable,
                    LongClick = OnLongClick
                };

            }

            // In Chronology mode the from/to rows are always part of the list, there is no switch,
            // and TimeOpen never moves them.
            if (TTStorageHelper.authorizeBookType == TTStorageHelper.TTBookAuthType.Chronology)
            {
                fromTime_row = new TTAdapterData
                {
                    Label = TTLocaleHelper.getLocaleBase("fromTime_Label"),
                    Section = 0,
                    Row = rowCounter,
                    Tag = "fromTime",
                    Value = "",
                    LongClick = OnLongClick,
                    Enabled = rowInteractable
                };
                mapList.Add(fromTime_row);
                rowCounter++;

                toTime_row = new TTAdapterData
                {
                    Label = TTLocaleHelper.getLocaleBase("toTime_Label"),
                    Section = 0,
                    Row = rowCounter,
                    Tag = "toTime",
                    Value = "",
                    LongClick = OnLongClick,
                    Enabled = rowInteractable
                };
                mapList.Add(toTime_row);
                rowCounter++;
            }

            // Both rows exist only in the All or Chronology mode. These click handlers are
            // attached here once, whichever of those modes created the rows.
            if (fromTime_row != null && toTime_row != null)
            {
                fromTime_row.Clicked = (clickSender, clickArgs) =>
                {
                    DateTime newdate;

                    if (GetValue(fromTime_row.Tag).CompareTo("") != 0)
                    {
                        newdate = DateTime.Parse(GetValue(fromTime_row.Tag));
                    }
                    else
                    {
                        // A time that has not been set yet opens the picker at the current clock
                        // time.
                        newdate = DateTime.Now;
                    }

                    TimePickerDialog picker = new TimePickerDialog(this, (object sender, TimePickerDialog.TimeSetEventArgs e) =>
                    {
                        DateTime parsedDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, e.HourOfDay, e.Minute, 0);
                        string _setting = fromTime_row.Tag;
                        List<String> _values = new List<string>();
                        // Unlike the hours rows, from/to times use the culture's short time
                        // format. The picker follows the device's 24-hour setting, and the stored
                        // text is parsed back with DateTime.Parse on the next click.
                        _values.Add(parsedDateTime.ToShortTimeString());
                        _values.Add(parsedDateTime.ToShortTimeString());
                        putSetting(_setting, _values);
                    }, newdate.Hour, newdate.Minute, DateFormat.Is24HourFormat(this));
                    picker.Show();
                };
                toTime_row.Clicked = (clickSender, clickArgs) =>
                {
                    DateTime newdate;

                    if (GetValue(toTime_row.Tag).CompareTo("") != 0)
                    {
                        newdate = DateTime.Parse(GetValue(toTime_row.Tag));
                    }
                    else
                    {
                        newdate = DateTime.Now;
                    }



                    TimePickerDialog picker = new TimePickerDialog(this, (object sender, TimePickerDialog.TimeSetEventArgs e) =>
                    {
                        DateTime parsedDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, e.HourOfDay, e.Minute, 0);
                        string _setting = toTime_row.Tag;
                        List<String> _values = new List<string>();
                        _values.Add(parsedDateTime.ToShortTimeString());
                        _values.Add(parsedDateTime.ToShortTimeString());
                        putSetting(_setting, _values);
                    }, newdate.Hour, newdate.Minute, DateFormat.Is24HourFormat(this));
                    picker.Show();
                };
            }

            // The fact-hours row is included only when TTStorageHelper allows it. It works the
            // same way as the hours row: a 24-hour picker and "H:mm" text.
            if (TTStorageHelper.factHourRowVisible)
            {
                TTAdapterData factHours_Row = new TTAdapterData();
                factHours_Row.Label = TTLocaleHelper.getLocaleBase("factHours_Label");
                factHours_Row.Row = rowCounter;
                factHours_Row.Value = "";
                factHours_Row.Tag = "fact_hours";
                factHours_Row.LongClick = (sender, e) => {
                    OnLongClick(sender, e);
                };
                factHours_Row.Enabled = rowInteractable;
                factHours_Row.Clicked = ((clickSender, clickArgs) =>
                {
                    DateTime newdate;

                    if (GetValue(factHours_Row.Tag).CompareTo("") != 0)
                    {
                        newdate = DateTime.Parse(GetValue(factHours_Row.Tag));
                    }
                    else
                    {
                        newdate = DateTime.Parse("0:00");
                    }


                    TimePickerDialog picker = new TimePickerDialog(this, (object sender, TimePickerDialog.TimeSetEventArgs e) =>
                    {
                        DateTime parsedDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, e.HourOfDay, e.Minute, 0);
                        string _setting = factHours_Row.Tag;
                        List<String> _values = new List<string>();
                        _values.Add(parsedDateTime.ToString("H:mm"));
                        _values.Add(parsedDateTime.ToString("H:mm"));
                        putSetting(_setting, _values);
                    }, newdate.Hour, newdate.Minute, true);
                    picker.Show();
                });
                mapList.Add(factHours_Row);
                rowCounter++;
            }

            //info
            TTAdapterData info_Row = new TTAdapterData();
            info_Row.Label = TTLocaleHelper.getLocaleBase("info_Label");
            // Info is always the last row. For example, in All mode with all rows visible, the
            // date row is 3, hours 4, the switch 5, fact hours 6 and info 7. Opening the times
            // moves fact hours to 8 and info to 9.
            info_Row.Row = rowCounter;
            info_Row.Value = "";
            info_Row.Tag = "info";
            info_Row.LongClick = (sender, e) => {
                OnLongClick(sender, e);
            };
            info_Row.Enabled = rowInteractable;
            info_Row.Clicked = ((sender, e) =>
            {
                Intent intent = new Intent(BaseContext, typeof(TTSettingHelperScreen));
                // The setting helper screen edits the info as long text, starting from the current
                // value. It returns the result through putSetting under the "info" tag.
                TTActivityParameterHolder.Parameter = new TTSettingHelperParameters
                {
                    settingType = SettingType.BigText,
                    Tag = info_Row.Tag,
                    Title = info_Row.Label,
                    onComplete = putSetting,
                    PreText = GetValue(info_Row.Tag)
                };

                StartActivity(intent, true);
            });
            mapList.Add(info_Row);
            rowCounter++;
            //setup listView
            bookhour_listview = new TTListView(this);
            RelativeLayout.LayoutParams bookhour_params = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);
            bookhour_params.AddRule(LayoutRules.CenterInParent, RelativeLayout.True);
            bookhour_listview.LayoutParameters = bookhour_params;
            // The adapter wraps mapList. GetAdapterItems is what putSetting, RemoveSetting and
            // TimeOpen search and change afterwards.
            TTListAdapter bookhourData = new TTListAdapter(this, mapList, Resource.Layout.customListItem, null);
            bookhour_listview.Adapter = bookhourData;
            bookhour_listview.SetDelegate(bookhourData.GetDelegate());
            layout.AddView(bookhour_listview);
            // A hidden project row is dropped from the adapter. The rows that rowsAfter returns
            // for it each move up by one, so the numbering has no gap.
            if(!TTStorageHelper.prjRowVisible)
            {
                // In All mode, the closed from/to rows are not in the list, so they are added by
                // hand to keep their numbers in step with the rows around them.
                List<TTAdapterData> rowsAfter = bookhourData.rowsAfter(project_Row, true);
                // In All mode the closed time rows are not in the list yet, but they follow too.
                if (timeSwitch != null) rowsAfter.AddRange(new[] { fromTime_row, toTime_row });
                foreach(TTAdapterData row in rowsAfter)
                {
                    row.Row = row.Row - 1;
                }
                // The row object still exists and putSetting can still store a project value.
                // Because the row is no longer found, only the values entry changes.
                bookhourData.GetAdapterItems().Remove(project_Row);
            }
            // The customer row is dropped in the same way when it is hidden. Its following rows,
            // and the closed time rows in All mode, move up by one.
            if (!TTStorageHelper.custRowVisible)
            {

                List<TTAdapterData> rowsAfter = bookhourData.rowsAfter(cust_Row, true);
                if (timeSwitch != null) rowsAfter.AddRange(new[] { fromTime_row, toTime_row });
                foreach (TTAdapterData row in rowsAfter)
                {
                    row.Row = row.Row - 1;
                }
                bookhourData.GetAdapterItems().Remove(cust_Row);
            }

            // The adapter is notified once, after all the removals and number shifts.
            bookhourData.NotifyDataSetChanged();
            this.SetContentView(layout);

            // presetData runs last, once the adapter is attached, because every putSetting call
            // looks up its row through bookhour_listview.Adapter.
            presetData(args);


        }
        
    
         
  
        
    

        /// <summary>
        /// The list and bottom bar are disabled and a non-cancellable progress dialog is shown. The
        /// values cannot change while the call runs, and callBookHours_Completed turns the controls
        /// back on.
        /// </summary>
        public void bookHours()
        {
            pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("booking_INDICATOR"));
            bookhour_listview.Enabled = false;
            SetBottomBarEnabled(false);
            pid.SetCancelable(false);
            pid.Show();
            // callBookHours_Async does the work on a BackgroundWorker, and callBookHours_Completed
            // runs once it is done.
            TTAsyncHelper.makeAsyncCall(callBookHours_Async, callBookHours_Completed);
        }
        /// <summary>
        /// This is the same flow as bookHours, but it runs the edit call, which also sends weekID
        /// and bookID.
        /// </summary>
        public void editHours()
        {
            pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("booking_INDICATOR"));
            bookhour_listview.Enabled = false;
            SetBottomBarEnabled(false);
            pid.SetCancelable(false);
            pid.Show();
            TTAsyncHelper.makeAsyncCall(callEditHours_Async, callEditHours_Completed);
        }
        /// <summary>
        /// This is the same flow again for the delete call. Only weekID and bookID are sent.
        /// </summary>
        public void deleteBook()
        {
            pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("delete_INDICATOR"));
            bookhour_listview.Enabled = false;
            SetBottomBarEnabled(false);
            pid.SetCancelable(false);
            pid.Show();
            TTAsyncHelper.makeAsyncCall(callDeleteHours_Async, callDeleteHours_Completed);
        }
       

        /// <summary>
        /// Fills every row through putSetting. With arguments, it also sets the mode flags and IDs.
        /// Without them, it starts a new booking dated today.
        /// </summary>
        public void presetData(TTBookScreenArgs args)
        {

            if (args != null)
            {
                editMode = args.editMode;
                weekID = args.weekID;
                bookID = args.bookID;
                readOnly = args.readOnly;
                
                
                
                // Each ID becomes the raw value, and each name becomes the display text.
                String actID = args.actID.ToString();
                String prjID = args.prjID.ToString();
                String custID = args.custID.ToString();

                // An ID of 0 means none is chosen. It is stored as "", so GetValue returns the
                // same thing as for a cleared row.
                if (args.actID == 0)
                {
                     actID = "";
                }
                if (args.prjID == 0)
                {
                     prjID = "";
                }
                if (args.custID == 0)
                {
                     custID = "";
                }


                putSetting("activity", new List<String> { actID, args.actName.ToString() });
                putSetting("project", new List<String> { prjID, args.prjName.ToString() });
                putSetting("customer", new List<String> { custID, args.custName.ToString() });
                // The date is written with ToShortDateString, the same format the date picker
                // uses. That way DateTime.Parse reads it back in the same culture.
                putSetting("date", new List<String> { args.date.ToShortDateString(), args.date.ToShortDateString() });
                putSetting("hours", new List<String> { args.hour, args.hour });
                putSetting("fromTime", new List<String> { args.fromTime, args.fromTime });
                putSetting("toTime", new List<String> { args.toTime, args.toTime });
                putSetting("fact_hours", new List<String> { args.facthour, args.facthour });
                putSetting("info", new List<String> { args.info, args.info });
                // This opens the time rows only when the switch exists. In Hours or Chronology
                // mode, TimeOpen does nothing.
                if (args.times)
                {
                    TimeOpen = true;
                }
                
            }
            else {
                // A new booking: the IDs are 0, and every value is "" except the date, which is
                // today.
                editMode = false;
                weekID = 0;
                bookID = 0;
                readOnly = false;

                putSetting("activity", new List<String> { "", "" });
                putSetting("project", new List<String> { "", "" });
                putSetting("customer", new List<String> { "", "" });
                putSetting("date", new List<String> { DateTime.Now.ToShortDateString(), DateTime.Now.ToShortDateString() });
                putSetting("hours", new List<String> { "", "" });
                putSetting("fromTime", new List<String> { "", "" });
                putSetting("toTime", new List<String> { "", "" });
                
                putSetting("fact_hours", new List<String> { "", "" });
                putSetting("info", new List<String> { "", "" });
                    // _timeOpen is already false when the screen starts, so this setter call
                    // changes nothing on a fresh screen.
                    TimeOpen = false;

            }
        }

        
        
        /// <summary>
        /// An unknown or never-set key reads as "". Callers test for "" to choose a picker's
        /// default or to detect an empty value.
        /// </summary>
        private String GetValue(String key)
        {
            if (values.ContainsKey(key))
            {
                return values[key];
            }
            return "";
        }

        /// <summary>
        /// The value must be a List&lt;String&gt; with at least two entries. Entry [0] is the raw
        /// value kept for the web-service calls, and entry [1] is the text shown on the row with
        /// that Tag. For example, {"12", "Design"} for "activity" stores "12" and shows "Design".
        /// </summary>
        public void putSetting(String _setting, Object value)
        {
            List<String> values = (List<String>)value;
            TTListAdapter listdata = (TTListAdapter)bookhour_listview.Adapter;
            List<TTAdapterData> items = listdata.GetAdapterItems();
            TTAdapterData data = items.Find(delegate(TTAdapterData d)
            {
                if (d.Tag == _setting)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            });
            // The raw value is stored even when no row with this Tag is in the list. This happens
            // for hidden rows and for closed time rows.
            this.values[_setting] = values[0];

            // The closed from/to rows are not in the adapter, but their Value is set anyway. They
            // already show the preset time when TimeOpen inserts them.
            if (data == null)
            {
                if (_setting.CompareTo("fromTime") == 0 && fromTime_row != null)
                {
                    fromTime_row.Value = values[1];
                }
                if (_setting.CompareTo("toTime") == 0 && toTime_row != null)
                {
                    toTime_row.Value = values[1];
                }
            }
            if (data != null)
            {
                // The adapter is notified only when a visible row's text changed.
                data.Value = values[1];
                listdata.NotifyDataSetChanged();
            }

        }

        /// <summary>
        /// The sender is expected to be the row's TTAdapterData. Its Tag decides which value a
        /// confirmed Yes clears.
        /// </summary>
        private void OnLongClick(object sender, EventArgs e)
        {
            TTAdapterData data = (TTAdapterData)sender;
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetMessage(TTLocaleHelper.getLocaleBase("delete_CONFIRM"));
            builder.SetPositiveButton(TTLocaleHelper.getLocaleBase("yes_Label"), (s, a) =>
            {
                this.RemoveSetting(data.Tag);
            });
            builder.SetNegativeButton(TTLocaleHelper.getLocaleBase("no_Label"), (s, a) =>
            {
                //do nothing
            });
            builder.Create().Show();
        }
        
        /// <summary>
        /// Both the raw value and the row text become "". The next click then opens its picker at
        /// the default: today, 0:00 or the current time.
        /// </summary>
        private void RemoveSetting(String _setting)
        {
            values[_setting] = "";
            TTListAdapter listData = (TTListAdapter)bookhour_listview.Adapter;
            List<TTAdapterData> items = listData.GetAdapterItems();
            TTAdapterData thesetting = items.Find(delegate(TTAdapterData d)
            {
                if (d.Tag == _setting)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            });
            thesetting.Value = "";
            listData.NotifyDataSetChanged();
        }
        
        /// <summary>
        /// Inserting or removing the time rows shifts every row at or after fromTime_row.Row by
        /// two, so the row numbers stay contiguous. The switch is then set with noUserCheck raised,
        /// so its CheckedChange handler does not set TimeOpen again. Nothing happens without the
        /// switch (Chronology keeps its time rows in the list) or when the value is already set.
        /// </summary>
        private Boolean TimeOpen
        {
            get
            {
                return _timeOpen;
            }
            set
            {
                if (timeSwitch != null)
                {

                    // For example, in All mode with fact hours and info visible, fromTime_row.Row
                    // is 6. Opening the times moves fact hours from 6 to 8 and info from 7 to 9.
                    // The from/to rows are then appended and fill numbers 6 and 7.
                    if (value == true && _timeOpen == false)
                    {
                        TTListAdapter listAdapter = (TTListAdapter)bookhour_listview.Adapter;
                        List<TTAdapterData> items = listAdapter.GetAdapterItems();
                        foreach (TTAdapterData mydata in items)
                        {
                            // Rows before the switch are below 6 and keep their numbers. Only the
                            // rows that come after the time rows move.
                            if (mydata.Row >= fromTime_row.Row)
                            {
                                mydata.Row = mydata.Row + 2;
                            }
                        }
                        items.Add(fromTime_row);
                        items.Add(toTime_row);
                        listAdapter.NotifyDataSetChanged();
                        // noUserCheck is raised while Checked is set, so the CheckedChange handler
                        // does not set TimeOpen again while this setter is still running.
                        noUserCheck = true;
                        timeSwitch.Checked = true;
                        noUserCheck = false;

                        _timeOpen = true;
                    }
                    if (value == false && _timeOpen == true)
                    {
                        TTListAdapter listAdapter = (TTListAdapter)bookhour_listview.Adapter;

                        List<TTAdapterData> items = listAdapter.GetAdapterItems();
                        foreach (TTAdapterData mydata in items)
                        {
                            // The time rows are still in the list at this point and hold numbers
                            // fromTime_row.Row and Row + 1. Only rows from Row + 2 upward move
                            // back down, for example info from 9 to 7.
                            if (mydata.Row >= fromTime_row.Row + 2)
                            {
                                mydata.Row = mydata.Row - 2;
                            }
                        }
                        // The removed rows keep their Value and Row. Opening the times again
                        // restores them at the same place with the same text.
                        items.Remove(fromTime_row);
                        items.Remove(toTime_row);
                        listAdapter.NotifyDataSetChanged();
                        noUserCheck = true;
                        timeSwitch.Checked = false;
                        noUserCheck = false;
                        _timeOpen = false;
                    }
                }
            }
        }
        
        
        
        
        /// <summary>
        /// This runs on the BackgroundWorker thread, which is why every alert is posted through
        /// RunOnUiThread. Setting e.Cancel makes the worker report Cancelled to
        /// callBookHours_Completed, which then keeps the screen open.
        /// </summary>
        void callBookHours_Async(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker w = (BackgroundWorker)sender;
            try
            {
                // Every value is read through GetValue, so a cleared or never-set field is sent as
                // "". TimeOpen tells the call whether the from/to times apply.
                TTBookHourCallParameters args = new TTBookHourCallParameters
                {
                    actId = GetValue("activity"),
                    prjId = GetValue("project"),
                    custId = GetValue("customer"),
                    bookDate = GetValue("date"),
                    fromTime = GetValue("fromTime"),
                    toTime = GetValue("toTime"),
                    info = GetValue("info"),
                    factHours = GetValue("fact_hours"),
                    hours = GetValue("hours"),
                    TimeOpen = TimeOpen
                };


                TTWebserviceCallHelper.CallBookHours(args);

            }
            catch (TTWebServiceException ex) //webservice workes but throws exception.
            {
                

                // A web-service error is shown with the service's own message.
                this.RunOnUiThread(() => {
                    TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("bookHour_Label"));
                });                


                e.Cancel = true;
                w.CancelAsync();
                return;

            }
            catch (TTValueMissingException) 
            {
                

                // This exception type brings the incomplete-form message instead of its own text.
                this.RunOnUiThread(() =>
                {
                    TTMessageHelper.popSimpleAlert(TTLocaleHelper.getLocaleBase("incompleteForm_ERROR"), TTLocaleHelper.getLocaleBase("bookHour_Label"));
                });                

                e.Cancel = true;
                w.CancelAsync();
                return;

            }
            catch (Exception ex) //webservice can't be reached
            {
                // Any other failure shows the exception's message. It is also marked as cancelled,
                // so the screen stays open.
                this.RunOnUiThread(() => TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("bookHour_Label")));
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// The progress dialog is always dismissed and the controls always re-enabled. The toast
        /// and Finish happen only when DoWork did not set Cancel.
        /// </summary>
        void callBookHours_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            RunOnUiThread(() => {
                pid.Dismiss();

                bookhour_listview.Enabled = true;
                SetBottomBarEnabled(true);
            });
            if (!e.Cancelled)
            {
                Action completed = () =>
                {
                    TTMessageHelper.popSimpleToast(TTLocaleHelper.getLocaleBase("bookToast_SUCCESS"));
                    this.Finish();
                };
                this.RunOnUiThread(completed);
                

            }   
        }



        /// <summary>
        /// This is the same as callBookHours_Async, but it adds weekID and bookID to identify the
        /// booking being changed.
        /// </summary>
        void callEditHours_Async(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker w = (BackgroundWorker)sender;
            try
            {
                TTBookHourCallParameters args = new TTBookHourCallParameters
                {
                    actId = GetValue("activity"),
                    prjId = GetValue("project"),
                    custId = GetValue("customer"),
                    bookDate = GetValue("date"),
                    fromTime = GetValue("fromTime"),
                    toTime = GetValue("toTime"),
                    info = GetValue("info"),
                    factHours = GetValue("fact_hours"),
                    hours = GetValue("hours"),
                    weekId = weekID.ToString(),
                    bookId = bookID.ToString(),
                    TimeOpen = TimeOpen
                };


                TTWebserviceCallHelper.EditHourCall(args);

            }
            catch (TTWebServiceException ex) //webservice workes but throws exception.
            {
                

                this.RunOnUiThread(() =>
                {
                    TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("bookHour_Label"));
                });
                e.Cancel = true;
                w.CancelAsync();
                return;

            }
            catch (TTValueMissingException)
            {
                

                this.RunOnUiThread(() =>
                {
                    TTMessageHelper.popSimpleAlert(TTLocaleHelper.getLocaleBase("incompleteForm_ERROR"), TTLocaleHelper.getLocaleBase("bookHour_Label"));
                });
                e.Cancel = true;
                w.CancelAsync();
                return;

            }
            catch (Exception ex) //webservice can't be reached
            {
                this.RunOnUiThread(() => TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("bookHour_Label")));
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Handles completion the same way as callBookHours_Completed, including the same success
        /// toast.
        /// </summary>
        void callEditHours_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            RunOnUiThread(() => {
                pid.Dismiss();

                bookhour_listview.Enabled = true;
                SetBottomBarEnabled(true);
            });
            if (!e.Cancelled)
            {
                Action completed = () =>
                {
                    TTMessageHelper.popSimpleToast(TTLocaleHelper.getLocaleBase("bookToast_SUCCESS"));
                    this.Finish();
                };

                this.RunOnUiThread(completed);
                
            }
        }




        //DELETE_-_-_-_-_-

        void callDeleteHours_Async(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker w = (BackgroundWorker)sender;
            try
            {

                // Only the two IDs from presetData are sent. A new booking has both set to 0, but
                // Delete is only offered in edit mode.
                TTWebserviceCallHelper.DeleteBookCall(weekID,bookID);

            }
            catch (TTWebServiceException ex) //webservice workes but throws exception.
            {
                

                this.RunOnUiThread(() =>
                {
                    TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("bookHour_Label"));
                });
                e.Cancel = true;
                w.CancelAsync();
                return;

            }
           
            catch (Exception ex) //webservice can't be reached
            {
                this.RunOnUiThread(() => TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("bookHour_Label")));
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Dismisses the dialog and re-enables the controls. The screen closes only when the delete
        /// was not cancelled.
        /// </summary>
        void callDeleteHours_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            RunOnUiThread(() =>
            {

                    pid.Dismiss();
                    bookhour_listview.Enabled = true;
                    SetBottomBarEnabled(true);
            });
            if (!e.Cancelled )
            {
                Action completed = () =>
                    {
                        TTMessageHelper.popSimpleToast(TTLocaleHelper.getLocaleBase("bookToast_SUCCESS"));
                        this.Finish();
                    };

                this.RunOnUiThread(completed);
                


            }
        }

    }


}
