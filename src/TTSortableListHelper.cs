/*
 * Holds three screens that share one pattern: arguments arrive through
 * TTActivityParameterHolder.Parameter or an Intent extra, OnCreate builds the UI, and rows are
 * TTAdapterData items given to a TTListAdapter. The sortable list shows leave balance rules and
 * lets the user tick and move them. On Done it reports the ticked ids in row order through a
 * callback. The two detail screens disable their controls, show a progress dialog and fetch JSON
 * in a background call. The work handler builds rows and a key-value map and posts the adapter to
 * the UI thread, then the completion handler re-enables the screen. The appointment screen can
 * open the customer screen with a custid extra and the booking screen with arguments built from
 * its map.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Views.Animations;
using System.Collections.Generic;
using Android.Content.PM;
using System;
using Android.Graphics;
using System.Text;

using System.Timers;

using System.ComponentModel;
using System.Runtime.Serialization.Json;
using System.Json;


using Android.Text.Util;


namespace VelreVo
{
    /// <summary>
    /// Set into TTActivityParameterHolder.Parameter before the sortable list starts. OnCreate reads
    /// title, setting, listType, selected, callResult and preText from it.
    /// </summary>
    internal class TTSortableListArgs: TTActivityParameter
    {
        public string title;
        /// <summary>
        /// Invoked once by OnConfirm with the setting name and a two-item List&lt;string&gt;.
        /// </summary>
        public TTSortableListHelper.OnSelected selected;
        public string setting;
        public bool readOnly;
        public TTSortableListHelper.SortableListType listType = TTSortableListHelper.SortableListType.Balance;
        public bool sortable = true;
        /// <summary>
        /// Its rules list supplies one row per rule, and rows are built only when rules is
        /// non-null.
        /// </summary>
        public TTLeaveBalanceCallResult callResult;
        /// <summary>
        /// Holds comma-separated rule ids to preselect, in the order they should head the list.
        /// Null preselects nothing.
        /// </summary>
        public string preText;
    }
    
    /// <summary>
    /// Because orientation changes are declared as handled, rotating the device does not recreate
    /// this activity.
    /// </summary>
    [Activity(Label = "TTSortableListHelper",ConfigurationChanges=ConfigChanges.Orientation)]
    public class TTSortableListHelper: TTActivity
    {
        public SortableListType listType;
        OnSelected on_Select;        
        TTSortableListArgs preset;

        /// <summary>
        /// When raised by OnConfirm, _value is a List&lt;string&gt; holding the id string and a
        /// count label.
        /// </summary>
        public delegate void OnSelected(string setting, object _value);
        TTListView sortList_List;

        public enum SortableListType
        {
            Balance = 1,
        }

        /// <summary>
        /// Passed back as the first callback argument, so the caller can tell which setting the
        /// choice belongs to.
        /// </summary>
        string settingName;

        protected override void OnCreate(Bundle bundle)
        {
            
            base.OnCreate(bundle);

            // This local shadows the preset field, which is assigned further down. getPresetID
            // reads the field, so that assignment must happen before the preselection step.
            TTSortableListArgs preset = (TTSortableListArgs)TTActivityParameterHolder.Parameter;

            SetTitle(preset.title);
            this.settingName = preset.setting;

            //button - bottombar
            this.AddButtonToBottomBar(new TTBarButton(this, TTLocaleHelper.getLocaleBase("done_Label"), (sender, events) =>
            {
                // Done hands the result back through OnConfirm, which also finishes the activity.
                this.OnConfirm();                
            }));

            //button - bottombar
            this.AddButtonToBottomBar(new TTBarButton(this, TTLocaleHelper.getLocaleBase("cancel_Label"), (sender, events) =>
            {
                // Cancel closes the screen without invoking the callback, so the caller sees no
                // change.
                this.Finish();
            }));   

            //Add and setup "content" layout
            RelativeLayout content = new RelativeLayout(this);
            content.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);

            //Add and setup ListView for the "content" layout
            this.sortList_List = new TTListView(this);
            this.sortList_List.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);
            content.AddView(this.sortList_List);

            this.listType = preset.listType;
            this.on_Select = preset.selected;            
            this.preset = preset;
            
            List<TTAdapterData> data_list = new List<TTAdapterData>();

            // Starts at -1 and is raised after each item, so Row = row_counter + 1 gives 0, 1, 2
            // in rules order. These rows are reassigned below from preText.
            int row_counter = -1;            

            if (preset.callResult.rules != null)
            {
                foreach (TTLeaveBalanceRule leaveRule in preset.callResult.rules)
                {
                    TTAdapterData item = new TTAdapterData()
                    {
                        Label = leaveRule.Name,
                        Tag = leaveRule.Id.ToString(),
                        Row = row_counter + 1,
                        Section = 0,
                        Clicked = (sender, e) =>
                        {
                            // A tap toggles the item's Selected flag.
                            this.SelectedItem((TTAdapterData)sender);
                        },
                        LongClick = (sender, e) =>
                        {

                            // A long press opens a small dialog offering to move the pressed row
                            // up or down.
                            Dialog dlg = new Dialog(this);
                            dlg.SetTitle(TTLocaleHelper.getLocaleBase("moveRow_CONFIRM"));

                            TTListView list_list = new TTListView(this);
                            list_list.SetBackgroundColor(Color.White);

                            List<TTAdapterData> source = new List<TTAdapterData>();
                            source.Add(new TTAdapterData()
                            {
                                Label = TTLocaleHelper.getLocaleBase("moveRowUp_Label"),
                                Section = 0,
                                Row = 0,
                                Clicked = (sender1, e1) =>
                                {
                                    dlg.Dismiss();
                                    // Here sender is the long-pressed rule item captured from the
                                    // outer handler, not the menu entry (sender1). A value of -1
                                    // swaps it with the row above.
                                    MoveRow((TTAdapterData)sender, -1);
                                }
                            });

                            source.Add(new TTAdapterData()
                            {
                                Label = TTLocaleHelper.getLocaleBase("moveRowDown_Label"),
                                Section = 0,
                                Row = 1,
                                Clicked = (sender1, e1) =>
                                {
                                    dlg.Dismiss();
                                    // A value of +1 swaps the pressed item with the row below it.
                                    MoveRow((TTAdapterData)sender, +1);
                                }
                            });

                            TTListAdapter adpt = new TTListAdapter(this, source);
                            list_list.Adapter = adpt;
                            list_list.SetDelegate(adpt.GetDelegate());
                            dlg.SetContentView(list_list);
                            dlg.Show();
                        }
                    };

                    row_counter += 1;

                    data_list.Add(item);
                }


                TTListAdapter listAdapter = new TTListAdapter(this, data_list, TTDataType.System.View.ListView_Selectable_TextAndSubtext);
                
                sortList_List.Adapter = listAdapter;
                sortList_List.SetDelegate(listAdapter.GetDelegate());

                // Selected ids get Rows 0..n-1 in preText order, and the unselected rows follow in
                // their own order. Example: three rules with preText "3" give rule 3 Row 0.
                String[] substrings = this.getPresetID();
                // Ids are compared as text with each rule's Id string. An id in preText with no
                // matching rule is skipped and takes no row.
                int current_idx = 0;
                foreach (var substring in substrings)
                {
                    foreach (TTAdapterData adapterItem in listAdapter.GetAdapterItems())
                    {
                        if (substring.CompareTo(adapterItem.Tag) == 0)
                        {
                            adapterItem.Selected = true;

                            adapterItem.Row = current_idx;
                            current_idx++;
                        }
                    }
                }
                // Unselected items keep their adapter order and take the rows after the selected
                // ones. With no repeated ids in preText, every item ends up with a distinct Row
                // from 0 to n-1.
                foreach (TTAdapterData adapterItem in listAdapter.GetAdapterItems())
                {
                    if (!adapterItem.Selected)
                    {
                        adapterItem.Row = current_idx;
                        current_idx++;
                    }
                }
                // Only the Row values changed here. The list itself is reordered only by
                // SortDataSource when Done is pressed.
                listAdapter.NotifyDataSetChanged();

                SetContentView(content);
                SetBottomBarVisible(true);
            }
        }

        /// <summary>
        /// Swaps the Row values of data and the item rowCount rows away. For example, data at Row 2
        /// with rowCount -1 takes Row 1, and the item at Row 1 takes Row 2. At the top or bottom no
        /// such item exists, so nothing changes.
        /// </summary>
        private void MoveRow(TTAdapterData data, int rowCount)
        {
            TTListAdapter list = (TTListAdapter)this.sortList_List.Adapter;
            // The search is by Row value, not by list index, because rows are renumbered without
            // reordering the list.
            TTAdapterData adapterData = list.GetAdapterItems().Find(d => d.Row == data.Row + rowCount);

            if (adapterData != null)
            {
                data.Row = data.Row + rowCount;
                adapterData.Row = adapterData.Row - rowCount;

                list.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Joins the Tags of the selected items, in Row order, with commas. It then passes the
        /// callback the id string and a count label, and finishes the activity. For example, ticked
        /// rules 3 and 1 at rows 0 and 1 give "3,1" and "2 " followed by the label.
        /// </summary>
        public void OnConfirm()
        {
            // Sorting first makes the id string follow the Row order the user arranged, rather
            // than the original rules order.
            this.SortDataSource();

            TTListAdapter list = (TTListAdapter)this.sortList_List.Adapter;
            StringBuilder sb = new StringBuilder();

            List<TTAdapterData> source = list.GetAdapterItems();
            // aantal counts the selected items for the label.
            int aantal = 0;
            foreach (TTAdapterData data in source)
            {
                if (data.Selected == true)
                {                    
                    sb.Append(data.Tag + ",");
                    aantal += 1;
                }
            }

            String return_string = sb.ToString();
            // With nothing selected, the string stays empty and the callback receives an empty id
            // string and a count of 0.
            if (return_string.CompareTo("") != 0)
            {
                // Removes only the trailing comma left by the last append.
                return_string = return_string.Remove(return_string.LastIndexOf(","), 1);
            }

            List<string> selection = new List<string>();
            selection.Add(return_string);
            selection.Add(aantal + " " + TTLocaleHelper.getLocaleBase("ruleSelect_Label"));
            // selection travels as the object argument, so the receiver must cast it back to
            // List<string>.
            this.on_Select(this.settingName, selection);            
            this.Finish();
        }


        /// <summary>
        /// An empty preText gives one empty element, which matches no rule's Id string.
        /// </summary>
        public String[] getPresetID() {
            if (preset.preText != null)
            {
                return preset.preText.Split(',');
            }

            return new String[0];
        }  

        /// <summary>
        /// Sorts the adapter's own item list in place by ascending Row.
        /// </summary>
        private void SortDataSource()
        {
            TTListAdapter list = (TTListAdapter)this.sortList_List.Adapter;
            List<TTAdapterData> source = list.GetAdapterItems();

            // Returns -1 when d comes first, 0 when the rows are equal, and 1 otherwise.
            source.Sort((d, d2) => (d.Row < d2.Row) ? -1 : (d2.Row == d.Row) ? 0 : 1);
        }

        /// <summary>
        /// Toggles the selection and refreshes the list so the change is drawn.
        /// </summary>
        public void SelectedItem(TTAdapterData data)
        {
            data.Selected = !data.Selected;
            ((TTListAdapter)this.sortList_List.Adapter).NotifyDataSetChanged();
        }  
    }



    /// <summary>
    /// Shows one appointment's details, fetched in the background, and can forward them to the
    /// booking screen.
    /// </summary>
    [Activity(Label="TTAppointmentDetailsScreen",ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class TTAppointmentDetailsScreen : TTActivity
    {
        /// <summary>
        /// Maps fixed keys to strings taken from the reply. It is filled on the worker thread and
        /// read back by bookCurrentAppointment.
        /// </summary>
        private Dictionary<string, string> values;
        private TTListView appointDetail_List;
        TTAppointDetailScreenArgs preset;
        /// <summary>
        /// Shown while fetching and dismissed by the completion handler.
        /// </summary>
        ProgressDialog pid;
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The holder is cleared right after it is read, so a later screen does not pick up
            // this stale argument.
            preset = (TTAppointDetailScreenArgs)TTActivityParameterHolder.Parameter;
            TTActivityParameterHolder.Parameter = null;

            values = new Dictionary<string, string>();


            SetTitle(TTLocaleHelper.getLocaleBase("appointDetail_Label"));

            // The book button appears only when a preset exists, it is not a multi-employee
            // detail, and TTStorageHelper.authorizeBook is set.
            if (preset != null && !preset.multiEmpDetail && TTStorageHelper.authorizeBook)
            {
                TTBarButton detailBookButton = new TTBarButton(this, TTLocaleHelper.getLocaleBase("detailBook_Label"), (sender, events) =>
                {
                    this.bookCurrentAppointment();
                });
                AddButtonToBottomBar(detailBookButton);
                SetBottomBarVisible(true);
            }

            RelativeLayout appointDetail_content = new RelativeLayout(this);
            appointDetail_content.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);

            //Add ListView Appointmentdetails_content
            appointDetail_List = new TTListView(this);
            appointDetail_List.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);

            appointDetail_content.AddView(appointDetail_List);

            SetContentView(appointDetail_content);
            // The bar and list stay disabled until the completion handler sees a fetch that was
            // not cancelled.
            SetBottomBarEnabled(false);
            appointDetail_List.Enabled = false;

            pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("retrieve_INDICATOR"));
            pid.Show();

            // The work handler posts its UI changes through RunOnUiThread, and the completion
            // handler runs after it.
            TTAsyncHelper.makeAsyncCall(
                appointmentDetails_Async,
                appointmentDetails_Completed
            );
        }

        /// <summary>
        /// Builds the booking arguments from values. Every key read here must have been stored by
        /// the fetch, otherwise the dictionary lookup throws KeyNotFoundException.
        /// </summary>
        private void bookCurrentAppointment()
        {
            //calculate period
            TimeSpan period = DateTime.Parse(values["totime"]) - DateTime.Parse(values["fromtime"]);

            // The hour field is the time span formatted as hours and minutes. For example,
            // fromtime 09:00 and totime 10:30 give "01:30".
            TTBookScreenArgs args = new TTBookScreenArgs()
            {
                actID = int.Parse(values["actid"]),
                actName = values["actname"],
                prjID = int.Parse(values["prjid"]),
                prjName = values["prjname"],
                custID = int.Parse(values["custid"]),
                custName = values["custname"],
                date = DateTime.Parse(values["date"]),
                info = values["subject"],
                hour = period.ToString("hh\\:mm"),
                fromTime = values["fromtime"],
                toTime = values["totime"]
            };

            // The arguments are set on the shared holder before StartActivity, the same way this
            // screen received its own preset.
            TTActivityParameterHolder.Parameter = args;
            Intent bookScreenIntent = new Intent(this, typeof(TTBookHourScreen));
            StartActivity(bookScreenIntent, true);
        }

        /// <summary>
        /// Fetches details for the preset's function, date, appointment and employee, then adds one
        /// row for each key present. Activity, customer and project go in section 0; date and time
        /// in section 1; subject, location and info in section 2. Alongside the rows it stores the
        /// strings the booking step needs.
        /// </summary>
        private void appointmentDetails_Async(object sender, DoWorkEventArgs e)
        {
            JsonValue detailItems = null;
            try
            {                
                TTAppointmentDetailsCallParameters callParameters = new TTAppointmentDetailsCallParameters();
                callParameters.functionId = (int)preset.funcID;
                callParameters.date = preset.date;
                callParameters.appointId = preset.appointID;
                callParameters.empId = preset.empID;
                detailItems = TTWebserviceCallHelper.GetAppointmentDetails(callParameters);
            }
            catch (TTWebServiceException exc)
            {
                // A service error is shown as an alert on the UI thread. The work is marked
                // cancelled, so the completion handler also shows its own error.
                RunOnUiThread(() =>
                {
                    TTMessageHelper.popSimpleAlert(exc.Message, TTLocaleHelper.getLocaleBase("appointDetail_Label"));
                });
                detailItems = null;
                e.Cancel = true;
            }
            catch (Exception exc)
            {
                // Any other failure cancels without a message of its own.
                e.Cancel = true;
            }

            // The row list is built even after a failure, so the screen gets an adapter, possibly
            // an empty one.
            List<TTAdapterData> data_List = new List<TTAdapterData>();

            if (detailItems != null)
            {
                if (values.ContainsKey("empid"))
                {
                    values.Add("empid", (string)detailItems["empid"]);
                }

                // The id is stored with ToString because it is read from the JSON as a value
                // rather than a string.
                if (detailItems.ContainsKey("actid"))
                {
                    TTAdapterData actRow = new TTAdapterData()
                    {
                        Label = TTLocaleHelper.getLocaleBase("detailAct_Label"),
                        Value = (string)detailItems["actname"],
                        Section = 0,
                        Row = 0
                    };

                    values.Add("actname", (string)detailItems["actname"]);
                    values.Add("actid", detailItems["actid"].ToString());

                    data_List.Add(actRow);
                }

                // The customer row carries an arrow accessory and opens the customer screen when
                // tapped.
                if (detailItems.ContainsKey("custid"))
                {
                    //create the ImageView

                    ImageView custImgView = new ImageView(this);

                    custImgView.SetImageResource(Resource.Drawable.TTIcon_navarrow);

                    TTAdapterData custRow = new TTAdapterData()
                    {
                        Label = TTLocaleHelper.getLocaleBase("detailCust_Label"),
                        Value = (string)detailItems["custname"],
                        Section = 0,
                        Row = 1,
                        AccessoryView = custImgView,
                        Clicked = (sender1, e1) =>
                        {                            
                            Intent i = new Intent(this, typeof(TTCustomerDetailScreen));                            
                            // The id is passed as an int extra, which TTCustomerDetailScreen reads
                            // back with GetIntExtra.
                            i.PutExtra("custid", int.Parse(detailItems["custid"].ToString()));
                            StartActivity(i, true);
                        }
                    };

                    values.Add("custname", (string)detailItems["custname"]);
                    values.Add("custid", detailItems["custid"].ToString());

                    data_List.Add(custRow);
                }

                // The reply key is projid and the name key is prjname. The id is stored as prjid,
                // the key bookCurrentAppointment reads.
                if (detailItems.ContainsKey("projid"))
                {
                    TTAdapterData projRow = new TTAdapterData()
                    {
                        Label = TTLocaleHelper.getLocaleBase("detailPrj_Label"),
                        Value = (string)detailItems["prjname"],
                        Section = 0,
                        Row = 2
                    };

                    values.Add("prjname", (string)detailItems["prjname"]);
                    values.Add("prjid", detailItems["projid"].ToString());

                    data_List.Add(projRow);
                }

                if (detailItems.ContainsKey("caldate"))
                {
                    TTAdapterData dateRow = new TTAdapterData()
                    {
                        Label = TTLocaleHelper.getLocaleBase("detailDate_Label"),
                        Value = TTDateHelper.JavaTimeStampToDateTime((long)detailItems["caldate"]).ToShortDateString(),
                        Section = 1,
                        Row = 0
                    };

                    // Stored as a short date string, which bookCurrentAppointment parses back with
                    // DateTime.Parse in the same culture.
                    values.Add("date", TTDateHelper.JavaTimeStampToDateTime((long)detailItems["caldate"]).ToShortDateString());

                    data_List.Add(dateRow);
                }

                // Only fromtime is tested, but totime and allday are read unconditionally inside
                // this block.
                if (detailItems.ContainsKey("fromtime"))
                {
                    string timePeriod = "";
                    DateTime a = TTDateHelper.JavaTimeStampToDateTime((long)detailItems["fromtime"]);
                    DateTime b = TTDateHelper.JavaTimeStampToDateTime((long)detailItems["totime"]);

                    // allday is read as an integer. A value of 1 shows the two all-day labels
                    // joined by a space instead of a time range.
                    if ((int)detailItems["allday"] == 1)
                    {

                        timePeriod = TTLocaleHelper.getLocaleBase("allDay1_Label") + " " + TTLocaleHelper.getLocaleBase("allDay2_Label");
                    }
                    else
                    {
                        timePeriod = a.ToShortTimeString() + " - " + b.ToShortTimeString();
                    }

                    TTAdapterData timeRow = new TTAdapterData()
                    {
                        Label = TTLocaleHelper.getLocaleBase("detailTime_Label"),
                        Value = timePeriod,
                        Section = 1,
                        Row = 1
                    };

                    // Short time strings are stored so that bookCurrentAppointment can parse and
                    // subtract them to get the period.
                    values.Add("fromtime", a.ToShortTimeString());
                    values.Add("totime", b.ToShortTimeString());

                    data_List.Add(timeRow);
                }

                if (detailItems.ContainsKey("subject"))
                {
                    TTAdapterData subjRow = new TTAdapterData()
                    {
                        Label = TTLocaleHelper.getLocaleBase("detailSubj_Label"),
                        Value = (string)detailItems["subject"],
                        Section = 2,
                        Row = 0
                    };

                    values.Add("subject", (string)detailItems["subject"]);

                    data_List.Add(subjRow);
                }

                if (detailItems.ContainsKey("location"))
                {
                    TTAdapterData locRow = new TTAdapterData()
                    {
                        Label = TTLocaleHelper.getLocaleBase("detailLoc_Label"),
                        Value = (string)detailItems["location"],
                        Section = 2,
                        Row = 1
                    };

                    values.Add("location", (string)detailItems["location"]);

                    data_List.Add(locRow);
                }

                if (detailItems.ContainsKey("info"))
                {
                    TTAdapterData infoRow = new TTAdapterData()
                    {
                        Label = TTLocaleHelper.getLocaleBase("detailInfo_Label"),
                        Value = (string)detailItems["info"],
                        Section = 2,
                        Row = 2
                    };

                    values.Add("info", (string)detailItems["info"]);

                    data_List.Add(infoRow);
                }
            }

            // The adapter is built and attached on the UI thread because this handler runs off it.
            RunOnUiThread(() =>
            {                
                TTListAdapter list_adapter = new TTListAdapter(this, data_List, TTDataType.System.View.ListView_Default);
                appointDetail_List.Adapter = list_adapter;
                appointDetail_List.SetDelegate(list_adapter.GetDelegate());                
                                
                list_adapter.NotifyDataSetChanged();
            });
        }

        /// <summary>
        /// Always dismisses the progress dialog. A successful fetch enables the list and the book
        /// button; a cancelled one shows the missing-data alert.
        /// </summary>
        private void appointmentDetails_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            pid.Dismiss();
            if (e.Cancelled != true)
            {
                Action a = new Action(() =>
                {
                    appointDetail_List.Enabled = true;
                    SetBottomBarEnabled(true);
                });

                this.RunOnUiThread(a);
            }
            else
            {
                // After a service error, the user sees this alert in addition to the service
                // message.
                TTMessageHelper.popSimpleAlert(TTLocaleHelper.getLocaleBase("missingData_ERROR"), TTLocaleHelper.getLocaleBase("appointDetail_Label"));
            }
        }
    }  

    
    /// <summary>
    /// Shows one customer's data and contacts, fetched in the background using the id from the
    /// custid extra.
    /// </summary>
    [Activity(Label = "TTCustomerDetailScreen", ConfigurationChanges = ConfigChanges.Orientation)]
    public class TTCustomerDetailScreen : TTActivity
    {
        private Dictionary<string, string> values;
        private int	currentCust;
        private TTListView custDetail_List;

        private ProgressDialog pid;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);            

            // Falls back to 0 when the extra is missing.
            currentCust = this.Intent.GetIntExtra("custid", 0);

            this.SetTitle(TTLocaleHelper.getLocaleBase("custDetail_Label"));

            values = new Dictionary<string, string>();

            //Create content element
            RelativeLayout custDetail_content = new RelativeLayout(this);
            custDetail_content.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);
            //Add ListView Customerdetail_list
            custDetail_List = new TTListView(this);
            custDetail_List.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);
            custDetail_content.AddView(custDetail_List);

            SetContentView(custDetail_content);
            SetBottomBarEnabled(false);
            custDetail_List.Enabled = false;

            pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("retrieve_INDICATOR"));
            pid.Show();

            TTAsyncHelper.makeAsyncCall(
                custDetails_Async,
                custDetails_Completed
            );
        }

        /// <summary>
        /// Builds name, address and phone rows in section 0. Each contact i gets name, phone and
        /// mail rows in section sectionCount + i, and values receives keys such as "contact0name".
        /// </summary>
        private void custDetails_Async(object sender, DoWorkEventArgs e)
        {
            // Contact sections start here. For example, the third contact (i = 2) goes to section
            // 3.
            int sectionCount = 1;
            JsonObject result = null;

            try
            {
                // Only TTWebServiceException is caught, with an alert; result then stays null and
                // an empty list is shown.
                result = TTWebserviceCallHelper.GetCustDetails(currentCust);                
            }
            catch (TTWebServiceException exc)
            {
                RunOnUiThread(() =>
                {
                    TTMessageHelper.popSimpleAlert(exc.Message, TTLocaleHelper.getLocaleBase("custDetail_Label"));
                });
                result = null;
                e.Cancel = true;
            }

            List<TTAdapterData> data_List = new List<TTAdapterData>();

            if (result != null)
            {
                // A failure partway through keeps the rows already added and shows a fixed alert.
                try
                {
                    if (result.ContainsKey("naam"))
                    {
                        TTAdapterData nameRow = new TTAdapterData()
                        {
                            Label = TTLocaleHelper.getLocaleBase("custDetailName_Label"),
                            Value = (string)result["naam"],
                            Section = 0,
                            Row = 0
                        };

                        values.Add("name", (string)result["naam"]);

                        data_List.Add(nameRow);
                    }

                    if (result.ContainsKey("adres"))
                    {
                        ImageView accessoryView = new ImageView(this);
                        accessoryView.SetImageResource(Resource.Drawable.TTIcon_navarrow);

                        TTAdapterData addrRow = new TTAdapterData();
                        addrRow.Label = TTLocaleHelper.getLocaleBase("custDetailAddress_Label");
                        addrRow.Value = (string)result["adres"] + "\n" + (string)result["postcode"] + " " + (string)result["plaats"];
                        addrRow.Section = 0;
                        addrRow.Row = 0;
                        addrRow.AccessoryView = accessoryView;
                        // The click handler reads values["adres"], which is stored just below as
                        // one line with spaces, so it is present before the row can be tapped.
                        addrRow.Clicked = (sender1, e1) =>
                        {
                            // Escaped as URL data, with spaces as '+'.
                            string address = Uri.EscapeDataString(values["adres"]).Replace("%20", "+");
                            string url = "http://maps.google.com/maps?q=" + address;
                            Intent i = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                            this.StartActivity(i);
                        };
                        // The map key stores the address on one line for the map query, while the
                        // row shows the postcode and town on a second line.
                        values.Add("adres", (string)result["adres"] + " " + (string)result["postcode"] + " " + (string)result["plaats"]);

                        data_List.Add(addrRow);
                    }

                    if (result.ContainsKey("telefoon"))
                    {
                        // The phone-number match option marks this value for phone-number
                        // matching.
                        TTAdapterData phoneRow = new TTAdapterData()
                        {
                            Label = TTLocaleHelper.getLocaleBase("custDetailPhone_Label"),
                            Value = (string)result["telefoon"],
                            Section = 0,
                            Row = 1,
                            ValueMatchOptions = MatchOptions.PhoneNumbers
                        };

                        values.Add("phone", (string)result["telefoon"]);

                        data_List.Add(phoneRow);
                    }

                    if (result.ContainsKey("contacts"))
                    {
                        // Each element must be an object holding contactnaam, contacttelefoon and
                        // contactmail. Otherwise the cast or lookup fails and the catch ends row
                        // building.
                        JsonArray contacts = (JsonArray)result["contacts"];

                        for (int i = 0; i < contacts.Count; i++)
                        {
                            JsonObject contact = (JsonObject)contacts[i];

                            TTAdapterData contactName = new TTAdapterData()
                            {
                                Label = TTLocaleHelper.getLocaleBase("custDetailName_Label"),
                                Value = (string)contact["contactnaam"],
                                Section = sectionCount + i,
                                Row = 0
                            };

                            data_List.Add(contactName);
                            // The index in each key keeps the keys distinct, so Add does not throw
                            // on a second contact.
                            values.Add("contact" + i + "name", (string)contact["contactnaam"]);

                            TTAdapterData contactPhone = new TTAdapterData()
                            {
                                Label = TTLocaleHelper.getLocaleBase("custDetailPhone_Label"),
                                Value = (string)contact["contacttelefoon"],
                                Section = sectionCount + i,
                                Row = 1,
                                ValueMatchOptions = MatchOptions.PhoneNumbers
                            };

                            data_List.Add(contactPhone);
                            values.Add("contact" + i + "phone", (string)contact["contacttelefoon"]);

                            TTAdapterData contactMail = new TTAdapterData()
                            {
                                Label = TTLocaleHelper.getLocaleBase("custDetailMail_Label"),
                                Value = (string)contact["contactmail"],
                                Section = sectionCount + i,
                                Row = 2,
                                ValueMatchOptions = MatchOptions.EmailAddresses
                            };

                            data_List.Add(contactMail);
                            values.Add("contact" + i + "mail", (string)contact["contactmail"]);
                        }
                    }
                }
                catch (Exception exc)
                {
                    TTMessageHelper.popSimpleAlert("Error while parsing customer data", TTLocaleHelper.getLocaleBase("custDetail_Label"));
                }
            }

            // Headers are created for section 0 and for sectionCount only.
            List<TTSection> section_List = new List<TTSection>();
            section_List.Add(new TTSection(0, "Gegevens", true));
            section_List.Add(new TTSection(sectionCount, "Contactpersonen", true));

            // The adapter is attached on the UI thread, as in the appointment screen.
            RunOnUiThread(() =>
            {                
                TTListAdapter list_adapter = new TTListAdapter(this, data_List, TTDataType.System.View.ListView_WithSections, section_List);
                custDetail_List.Adapter = list_adapter;
                custDetail_List.SetDelegate(list_adapter.GetDelegate());                
                
                list_adapter.NotifyDataSetChanged();
            });
        }

        /// <summary>
        /// Unlike the appointment screen, this handler re-enables the controls and dismisses the
        /// dialog whether or not the fetch failed.
        /// </summary>
        private void custDetails_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            RunOnUiThread(() => 
            {
                SetBottomBarEnabled(true);
                custDetail_List.Enabled = true;
                pid.Dismiss();
            });
        }
    }
}
