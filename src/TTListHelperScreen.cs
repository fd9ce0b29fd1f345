/*
 * Shows a pick list of activities, customers, projects, leave types or leave methods, and hands
 * the chosen item's id and label back through a caller-supplied callback before closing. OnCreate
 * reads its settings from the static TTActivityParameterHolder slot and picks one of three modes:
 * a favorites list loaded on each resume, a server-search screen, or a full list fetched once and
 * then filtered locally as the user types. Loading and searching run in background workers through
 * TTAsyncHelper. The workers fill the list on the UI thread, and their completion handlers
 * re-enable the controls. Buttons, and failed or empty loads of non-leave lists, relaunch this
 * same screen with new parameters instead of switching mode in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Json;

using Android.OS;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.App;
using Android.Util;
using Android.Text;

namespace VelreVo
{
    /// <summary>
    /// NoHistory removes this screen from the back stack once another screen is started, so
    /// relaunching it with new parameters replaces it. Handling orientation, keyboard and
    /// screen-size changes in place stops Android from recreating the activity, which would run
    /// OnCreate again after the parameter slot has been cleared.
    /// </summary>
    [Activity(Label = "ActList", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, NoHistory = true)]
    public class TTListHelperScreen : TTActivity
    {
        /// <summary>
        /// The kind of item this screen lists. It picks the result field in loadList_Async and the
        /// key passed to on_Select.
        /// </summary>
        private ListType list;
        /// <summary>
        /// The mode chosen in OnCreate. It decides the layout, whether OnResume loads data, and
        /// whether search results get alphabetical sections.
        /// </summary>
        private Favorite fav;
        public TTListView listHelper_Table;
        public EditText finder_SearchBar;
        /// <summary>
        /// The caller's callback, invoked on each row tap with a type key and the item's id and
        /// label.
        /// </summary>
        private OnSelected on_Select;
        /// <summary>
        /// Shown by refreshFavorites and dismissed in loadList_Complete. searchDialog plays the
        /// same role for Search and searchList_Complete.
        /// </summary>
        private ProgressDialog progDialog;
        private ProgressDialog searchDialog;
        /// <summary>
        /// Handed from Search to searchList_Async through this field. The worker resets it to null
        /// when it is done.
        /// </summary>
        private String SearchTerm;
        private bool infoReturn;
        /// <summary>
        /// These ids are passed unchanged into every list and search request and into each
        /// relaunched screen.
        /// </summary>
        private String custID;
        private String actID;
        private String prjID;

        // filter stuff
        private TTListAdapter TempOrigDs = null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Parameters arrive through a shared static slot rather than the intent. Clearing the
            // slot right after reading it stops a later screen from picking up these values.
            TTListHelperParameters parameter = (TTListHelperParameters)TTActivityParameterHolder.Parameter;
            TTActivityParameterHolder.Parameter = null;
            SetTitle(parameter._title);
            this.list = parameter.setting;
            this.on_Select = parameter.selected;
            this.infoReturn = parameter.infoReturn;

            this.actID = parameter.actID;
            this.prjID = parameter.prjID;
            this.custID = parameter.custID;

            // Favorite mode gets a 'more' button, except for leave lists. A non-favorite request
            // that is not yet complete gets a full-list button. Anything else opens in Full mode.
            // returnCount is set only in the last two cases.
            if (parameter.favorite)
            {
                // add 'more' button only if this is not a leave list
                if (this.list != ListType.Leave && this.list != ListType.LeaveMethod)
                {
                    String moreString = TTLocaleHelper.getLocaleBase("more_Label");
                    TTBarButton more_button = new TTBarButton(this, moreString, delegate(object sender, System.EventArgs e) 
                    {
                         // Passing favorite false and completeFull false makes the relaunched
                         // screen open in search (False) mode for the same list and ids.
                         TTListHelperParameters paraMeter = new TTListHelperParameters(this.Title, this.list, false, parameter.selected, this.infoReturn, false, this.actID, this.prjID, this.custID);
                         TTActivityParameterHolder.Parameter = paraMeter;

                         Intent activity = new Intent(this.BaseContext, typeof(TTListHelperScreen));
                         StartActivity(activity, true);
                    });

                    AddButtonToBottomBar(more_button);
                    SetBottomBarVisible(true);
                }
                
                this.fav = Favorite.True;
            }
            // check to see if we know about complete or not
            else if (!parameter.favorite && !parameter.completeFull)
            {
                String completeString = TTLocaleHelper.getLocaleBase("fullList_Label"); 
                
                // Relaunches with completeFull true, which sends the new screen to Full mode,
                // where the whole list is fetched once and filtered locally.
                TTBarButton complete_button = new TTBarButton(this, completeString, delegate(object sender, System.EventArgs e) 
                { 
                    //load options for reload
                    TTListHelperParameters paraMeter = new TTListHelperParameters(this.Title, this.list, false, parameter.selected, this.infoReturn, true, this.actID, this.prjID, this.custID);
                    TTActivityParameterHolder.Parameter = paraMeter;
                   
                    Intent activity = new Intent(this.BaseContext, typeof(TTListHelperScreen));
                    StartActivity(activity, true);
                });
                
                AddButtonToBottomBar(complete_button);
                this.fav = Favorite.False;
                returnCount = 1;
                SetBottomBarVisible(true);
            }
            // complete & full mode, in any list
            else
            {
                returnCount = 2;
                this.fav = Favorite.Full;
            }


            // build list screen UI
            if (this.fav == Favorite.True)
            {
                // Favorite mode shows only the list. The search bar is still created, at zero size
                // and never added to the layout, because refreshFavorites and loadList_Complete
                // set its Enabled flag.
                listHelper_Table = new TTListView(this);
                listHelper_Table.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent, 1.0f);

                // empty search bar for now
                finder_SearchBar = new EditText(this);
                finder_SearchBar.SetWidth(0);
                finder_SearchBar.SetHeight(0);

                // build full layout
                this.content_layout.AddView(listHelper_Table);
            }
            else if (this.fav == Favorite.Full)
            {
                LinearLayout table_holder = new LinearLayout(this);
                table_holder.Orientation = Orientation.Vertical;

                this.listHelper_Table = new TTListView(this);
                listHelper_Table.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent, 1.0f);

                finder_SearchBar = new EditText(this);
                // The bar height of 50 density-independent units is converted to pixels for this
                // device.
                finder_SearchBar.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, TTConverter.DeviceIndependentToPixel(50, this));
                finder_SearchBar.Hint = TTLocaleHelper.getLocaleBase("filterHint_Label");
                // Releasing Enter hides the keyboard and pressing Enter is swallowed, since
                // filtering already happens on every text change. Back, on press or release,
                // closes the screen. All other keys are forwarded by hand to the field's OnKeyUp
                // or OnKeyDown, so typing still reaches it.
                finder_SearchBar.KeyPress += delegate(object sender, View.KeyEventArgs e)
                {
                    if (e.Event.Action.Equals(KeyEventActions.Up) && e.KeyCode == Keycode.Enter)
                    {
                        InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                        imm.HideSoftInputFromWindow(finder_SearchBar.ApplicationWindowToken, HideSoftInputFlags.NotAlways);
                        return;
                    }
                    else if (e.Event.Action.Equals(KeyEventActions.Down) && e.KeyCode == Keycode.Enter)
                    {
                        return;
                    }
                    else if (e.Event.Action.Equals(KeyEventActions.Down) || e.Event.Action.Equals(KeyEventActions.Up))
                    {
                        if (e.KeyCode == Keycode.Back)
                        {
                            this.Finish();
                            return;
                        }
                    }
                    if (e.Event.Action.Equals(KeyEventActions.Up))
                        finder_SearchBar.OnKeyUp(e.KeyCode, e.Event);
                    else
                        finder_SearchBar.OnKeyDown(e.KeyCode, e.Event);
                    return;
                };
                // Filtering works on the items already loaded. The only server call in this mode
                // is the Search with an empty term made once the layout is built.
                finder_SearchBar.TextChanged += delegate(object sender, TextChangedEventArgs e)
                {
                    FilterList(e.Text.ToString());
                };

                // build full layout
                table_holder.AddView(finder_SearchBar);
                table_holder.AddView(listHelper_Table);

                this.content_layout.AddView(table_holder);

                // perform search
                Search("");
            }
            // both full & empty mode
            else
            {
                LinearLayout table_holder = new LinearLayout(this);
                table_holder.Orientation = Orientation.Vertical;

                this.listHelper_Table = new TTListView(this);
                listHelper_Table.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent, 1.0f);

                finder_SearchBar = new EditText(this);
                finder_SearchBar.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, TTConverter.DeviceIndependentToPixel(50, this));
                finder_SearchBar.Hint = TTLocaleHelper.getLocaleBase("searchHint_Label");
                // In search mode, pressing Enter runs a server search with the typed text and
                // hides the keyboard, and releasing Enter is swallowed so one keystroke searches
                // once. Back closes the screen, and other keys are forwarded to the field as in
                // Full mode.
                finder_SearchBar.KeyPress += delegate(object sender, View.KeyEventArgs e)
                {
                    if (e.Event.Action.Equals(KeyEventActions.Down) && e.KeyCode == Keycode.Enter)
                    {
                        Search(finder_SearchBar.Text);
                        InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                        imm.HideSoftInputFromWindow(finder_SearchBar.ApplicationWindowToken, HideSoftInputFlags.NotAlways);
                        return;
                    }
                    else if (e.Event.Action.Equals(KeyEventActions.Up) && e.KeyCode == Keycode.Enter)
                    {
                        return;
                    }
                    else if (e.Event.Action.Equals(KeyEventActions.Down) || e.Event.Action.Equals(KeyEventActions.Up))
                    {
                        if (e.KeyCode == Keycode.Back)
                        {
                            this.Finish();
                            return;
                        }
                    }
                    if (e.Event.Action.Equals(KeyEventActions.Up))
                        finder_SearchBar.OnKeyUp(e.KeyCode, e.Event);
                    else
                        finder_SearchBar.OnKeyDown(e.KeyCode, e.Event);
                    return;
                };

                // build full layout
                table_holder.AddView(finder_SearchBar);
                table_holder.AddView(listHelper_Table);

                this.content_layout.AddView(table_holder);
            }
        }

        /// <summary>
        /// Favorites, and leave lists in any mode, are reloaded on every resume, so returning to
        /// this screen shows fresh server data.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (this.fav == Favorite.True || this.list == ListType.Leave)
            {
                this.refreshFavorites();
            }
        }

        /// <summary>
        /// Locks the bottom bar, search field and list and shows a non-cancelable progress dialog,
        /// then runs loadList_Async in the background. loadList_Complete unlocks the controls and
        /// closes the dialog.
        /// </summary>
        public void refreshFavorites()
        {
            SetBottomBarEnabled(false);
            this.finder_SearchBar.Enabled = false;
            this.listHelper_Table.Enabled = false;

            this.progDialog = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("retrieve_INDICATOR"));
            this.progDialog.SetCancelable(false);
            this.progDialog.Show();

            TTAsyncHelper.makeAsyncCall(this.loadList_Async, this.loadList_Complete);
        }

        /// <summary>
        /// Stores the term for searchList_Async, locks the list and bottom bar, and shows
        /// searchDialog until searchList_Complete runs.
        /// </summary>
        public void Search(String searchTerm)
        {
            this.SearchTerm = searchTerm;
            this.listHelper_Table.Enabled = false;
            SetBottomBarEnabled(false);

            this.searchDialog = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("search_INDICATOR"));
            this.searchDialog.Show();

            TTAsyncHelper.makeAsyncCall(this.searchList_Async, this.searchList_Complete);
        }

        /// <summary>
        /// Rebuilds the list from the items whose label contains filterTerm, ignoring case. For
        /// example, with "Alpha" and "Beta" loaded, "AL" becomes "al" and matches only "alpha". An
        /// empty term restores every item.
        /// </summary>
        public void FilterList(String filterTerm)
        {
            TTListAdapter origDs = (TTListAdapter)listHelper_Table.Adapter;
            // Nothing to filter before the first search has filled the list.
            if (origDs == null)
                return;

            // The first adapter seen is kept as the unfiltered source. Each filter then runs
            // against the full list, not against the previous filter's result, which replaces the
            // table's adapter below.
            if (TempOrigDs == null)
            {
                TempOrigDs = origDs;
            }

            List<TTAdapterData> filtered;
            if (filterTerm == "")
            {
                filtered = TempOrigDs.GetAdapterItems();
            }
            else
            {

                filtered = TempOrigDs.GetAdapterItems().FindAll(
                    delegate(TTAdapterData data)
                    {
                        return data.Label.ToLower().Contains(filterTerm.ToLower());
                    }
                );
            }

            this.RunOnUiThread(
                delegate 
                {
                    // A new adapter is built with sections taken from the filtered items, so
                    // headers for letters that no longer appear are dropped.
                    TTListAdapter adapter = new TTListAdapter(this, filtered, Resource.Layout.NestedList, CreateAlphaSections(filtered));
                    listHelper_Table.Adapter = adapter;
                    listHelper_Table.SetDelegate(adapter.GetDelegate());
                    adapter.NotifyDataSetChanged();
                }
            );
        }

        /// <summary>
        /// Maps a label to a section index from 0 to 35: digits map to 0–9, letters a–z to 10–35.
        /// Any other leading character is skipped and the next one is tried. For example "#Beta"
        /// skips '#' and returns 'b' - 97 + 10 = 11. A label with no letter or digit at all
        /// goes in section 0.
        /// </summary>
        private int GetSectionNum(String label)
        {
            // The recursion ends here once every character has been skipped.
            if (label.Length == 0)
                return 0;
            char firstChar = label.Substring(0, 1).ToLower()[0];
            // After lower-casing, only the ASCII letters a to z fall in this range. For example,
            // 'c' gives 99 - 97 + 10 = 12, while a letter such as 'é' is skipped like any symbol.
            if(firstChar - 97 >= 0 && firstChar - 97 <= 25)
            {
                // Alphabetical. Start at 10, cause 0-9 idx positions are digits 0-9
                return firstChar - 97 + 10;
            }
            // check if it's a digit
            else if (Char.GetNumericValue(firstChar) >= 0 && Char.GetNumericValue(firstChar) <= 9)
            {
                // GetNumericValue returns -1 for characters with no numeric value, and those fail
                // the range check above.
                return (int)Char.GetNumericValue(firstChar);
            }
            else
            {
                // Drops the first character and tries again, so the recursion depth equals the
                // number of leading characters skipped.
                return GetSectionNum(label.Substring(1, label.Length - 1));
            }
        }

        /// <summary>
        /// Builds one header for each section index that has at least one item, in ascending order,
        /// with digits before letters.
        /// </summary>
        private List<TTSection> CreateAlphaSections(List<TTAdapterData> source)
        {
            List<TTSection> sections = new List<TTSection>();

            bool[] sectionsAvailable = new bool[36];

            //initalize false
            for (int i = 0; i < 36; i++)
            {
                sectionsAvailable[i] = false;
            }

            //determine which are available
            foreach (TTAdapterData data in source)
            {
                // Each item's Section must lie between 0 and 35, the range GetSectionNum produces,
                // or this index is out of bounds.
                sectionsAvailable[data.Section] = true;
            }


            //just add the ones with actual content
            for (int i = 0; i < 36; i++)
            {
                if (sectionsAvailable[i])
                {
                    if (i > 9)
                    {

                        // Adding 87 turns an index back into its letter: 10 + 87 = 97 gives 'a',
                        // shown as "A", and 35 gives "Z".
                        TTSection section = new TTSection(i, Convert.ToChar((i + 87)).ToString().ToUpper(), true);
                        sections.Add(section);
                    }
                    else
                    {
                        // Digit sections are titled with the digit itself.
                        TTSection section = new TTSection(i, i.ToString(), true);
                        sections.Add(section);
                    }
                }

            }

            return sections;
        }

        /// <summary>
        /// The first argument is the tapped row's TTAdapterData. The callback gets a key naming the
        /// list type and a two-item list holding the id and then the label. The screen then closes
        /// in every mode.
        /// </summary>
        public void Selected_Row(Object adapter, System.EventArgs e)
        {
            TTAdapterData data = (TTAdapterData)adapter;
            List<String> returndata = new List<String> { data.Tag, data.Label.ToString() };

            if (this.list == ListType.Activity)
                this.on_Select("activity", returndata);

            if (this.list == ListType.Customer)
                this.on_Select("customer", returndata);

            if (this.list == ListType.Project)
                this.on_Select("project", returndata);

            if (this.list == ListType.Leave)
                this.on_Select("leavetype", returndata);

            if (this.list == ListType.LeaveMethod)
                this.on_Select("leavemethod", returndata);

            // return to register screen
            if (this.fav == Favorite.True)
            {
                this.Finish();
            }
            else if (this.fav == Favorite.Full)
            {
                this.Finish();
            }
            else
            {
                this.Finish();
            }
        }

        //call in background
        private void loadList_Async(Object sender, DoWorkEventArgs e)
        {
            BackgroundWorker w = (BackgroundWorker)sender;

            TTGetListCallResult list = null;

            List<TTAdapterData> ds_tempSource = new List<TTAdapterData>();

            try
            {
                TTListCallParameters param = new TTListCallParameters
                {
                    actId = this.actID,
                    prjId = this.prjID,
                    custId = this.custID,
                    fav = this.fav,
                    list = this.list
                };
                list = TTWebserviceCallHelper.GetListCall(param);
            }
            catch (TTWebServiceException ex)
            {
                // network call error
                this.RunOnUiThread(
                    delegate
                    {
                        // The alert is posted to the UI thread because this method runs on a
                        // worker thread.
                        TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("lists_Label"));
                    }
                );

                // An empty result replaces the missing one, so the field checks below can run
                // instead of dereferencing null.
                list = new TTGetListCallResult();

                e.Cancel = true;
            }

            List<TTGetListItem> listItems = null;

            if (list.Activities != null && this.list == ListType.Activity)
            {
                listItems = list.Activities;
            }
            else if (list.Projects != null && this.list == ListType.Project)
            {
                listItems = list.Projects;
            }
            else if (list.Activities != null && this.list == ListType.Leave)
            {
                // for the hour reference data (don't use favorites defaults, only 'activity browser')
                listItems = list.Activities;
            }
            else if (list.Customers != null && this.list == ListType.Customer)
            {
                listItems = list.Customers;
            }
            else if (list.LeaveMethods != null && this.list == ListType.LeaveMethod)
            {
                listItems = list.LeaveMethods;
            }

            if (listItems != null)
            {
                for (int i = 0; i < listItems.Count; i++)
                {
                    TTGetListItem iter = listItems[i];

                    // Double quotes are stripped from the names. Section is not set here, and the
                    // adapter below gets no section headers.
                    TTAdapterData adat = new TTAdapterData
                    {
                        Label = iter.Name.ToString().Replace("\"", ""),
                        Tag = iter.Id.ToString(),
                        Row = i,
                    };

                    adat.Clicked = new OnClick(this.Selected_Row);
                    ds_tempSource.Add(adat);
                }

            }

            // No items, whether from an error or an empty reply, counts as cancelled, so
            // loadList_Complete can relaunch the screen in search mode. The empty adapter is still
            // installed below.
            if (ds_tempSource.Count <= 0)
            {
                e.Cancel = true;
                w.CancelAsync();
            }

            this.RunOnUiThread(
                delegate 
                {
                    TTListAdapter adapter = new TTListAdapter(this, ds_tempSource, Resource.Layout.NestedList, null);
                    listHelper_Table.Adapter = adapter;
                    listHelper_Table.SetDelegate(adapter.GetDelegate());
                    adapter.NotifyDataSetChanged();
                }
            );
        }

        //end async method
        private void loadList_Complete(System.Object sender, RunWorkerCompletedEventArgs e)
        {
            this.RunOnUiThread(delegate
            {
                SetBottomBarEnabled(true);
                listHelper_Table.Enabled = true;
                this.finder_SearchBar.Enabled = true;

                this.progDialog.Dismiss();
            });

            // A cancelled load relaunches this list in search mode, for example when a favorites
            // load returns zero items.
            if (e.Cancelled)
            {
                this.RunOnUiThread(delegate
                {
                    // prevent activity reloading for hour reference screen & mobile logon screen
                    if (this.list != ListType.Leave && this.list != ListType.LeaveMethod)
                    {
                        TTListHelperParameters paraMeter = new TTListHelperParameters(this.Title, this.list, false, this.on_Select, this.infoReturn, false, this.actID, this.prjID, this.custID);
                        TTActivityParameterHolder.Parameter = paraMeter;

                        Intent activity = new Intent(this.BaseContext, typeof(TTListHelperScreen));
                        StartActivity(activity, true);
                    }
                });
            }
        }

        //call in background
        private void searchList_Async(System.Object sender, DoWorkEventArgs e)
        {
            // Runs the server search for SearchTerm and installs the results.
            List<TTAdapterData> source = new List<TTAdapterData>();

            try
            {
                JsonArray list = null;

                TTListCallParameters param = new TTListCallParameters
                {
                    actId = this.actID,
                    prjId = this.prjID,
                    custId = this.custID,
                    list = this.list,
                    searchTerm = this.SearchTerm
                };

                // Full mode is sent to the server as a non-favorite request. The other modes are
                // sent as they are.
                if (this.fav != Favorite.Full)
                {
                    param.fav = this.fav;
                }
                else
                {
                    param.fav = Favorite.False;
                }

                list = TTWebserviceCallHelper.GetSearchList(param);

                for (int i = 0; i < list.Count; i++)
                {
                    JsonValue obj = list[i];

                    // The explicit cast yields the raw string used for the section. ToString below
                    // gives the JSON text with its quotes, which are then removed.
                    String label = (String)obj["name"];

                    TTAdapterData adat = new TTAdapterData
                    {
                        Label = obj["name"].ToString().Replace("\"", ""),
                        Tag = obj["id"].ToString(),
                        Row = i,
                        Section = GetSectionNum(label)
                    };

                    adat.Clicked = new OnClick(this.Selected_Row);
                    source.Add(adat);
                }
            }
            catch (TTWebServiceException ex)
            {
                // Any items collected before the error are still installed below, so the table is
                // replaced either way.
                e.Cancel = true;

                // network call error
                this.RunOnUiThread(
                    delegate
                    {
                        TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("search_Label"));
                    }
                );
            }

            TTListAdapter adapter = null;

            // Search and Full mode results get alphabetical section headers. Favorite mode gets
            // none.
            if (this.fav == Favorite.False || this.fav == Favorite.Full)
            {
                List<TTSection> ds_sections = CreateAlphaSections(source);
                adapter = new TTListAdapter(this, source, Resource.Layout.NestedList, ds_sections);
            }
            else
            {
                adapter = new TTListAdapter(this, source, Resource.Layout.NestedList, null);
            }

            this.RunOnUiThread(
                delegate
                {
                    listHelper_Table.Adapter = adapter;
                    listHelper_Table.SetDelegate(adapter.GetDelegate());
                    adapter.NotifyDataSetChanged();
                }
            );

            // Cleared after each run. Search sets it again before the next one.
            this.SearchTerm = null;
        }

        //end async method
        private void searchList_Complete(System.Object sender, RunWorkerCompletedEventArgs e)
        {
            // Unlike loadList_Complete, this ignores Cancelled, so a failed search only leaves the
            // alert and the list the worker installed.
            this.RunOnUiThread(delegate
            {
                SetBottomBarEnabled(true);
                this.searchDialog.Dismiss();
                listHelper_Table.Enabled = true;
            });
        }

        /// <summary>
        /// These numeric values travel to the server in param.fav for list and search requests.
        /// </summary>
        public enum Favorite
        {
            True = 1,
            False = 0,
            Full = 2
        }

        /// <summary>
        /// setting names the list type, and _value receives the id-and-label list built in
        /// Selected_Row.
        /// </summary>
        public delegate void OnSelected(String setting, Object _value);
    }
}
