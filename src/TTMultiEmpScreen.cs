namespace VelreVo
{
    using System.Collections.Generic;
    using System.Json;
    using System.Text;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics.Drawables;
    using Android.OS;
    using Android.Views;
    using Android.Widget;

    /// <summary>
    /// Screen that provides overview of selected employees. It serves as a launcher to the AppointmentListScreen
    /// </summary>
    [Activity(
        Label = "MultiEmpScreen", 
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class TTMultiEmpScreen : TTActivity
    {
        /// <summary>
        /// Holds all selected employee id's.
        /// </summary>
        private List<TTAdapterData> selectedEmps;

        /// <summary>
        /// A listview that holds the employees in list.
        /// </summary>
        private TTListView multiEmp_List;

        /// <summary>
        /// Progress dialog for obtaining employee id's.
        /// </summary>
        private ProgressDialog pid;

        /// <summary>
        /// Called when the activity is first created.
        /// </summary>
        /// <param name="bundle">
        /// If the activity is being re-initialized after previously being shut down then this Bundle contains the data it most recently supplied in onSaveInstanceState(Bundle). <b>Note: Otherwise it is null.</b>
        /// </param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            /* Set the title of the activity */
            this.SetTitle(TTLocaleHelper.getLocaleBase("otherEmp_Label"));

            /* Create list for employee array's */
            this.selectedEmps = new List<TTAdapterData>();

            /* Create baseView for this screen */
            var baseView = new RelativeLayout(this);
            baseView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);

            /* Create show button */
            var show_Button = new TTBarButton(this, TTLocaleHelper.getLocaleBase("show_Label"), (a, b) => this.ShowEmps());
            this.AddButtonToBottomBar(show_Button);

            /* Create bottom-bar options button. */
            var selectAllButton = new TTMenuButton(TTLocaleHelper.getLocaleBase("selectAll_Label"), Resource.Drawable.checkbox_full, this.SelectAll);
            var deselectAllButton = new TTMenuButton(TTLocaleHelper.getLocaleBase("deselectAll_Label"), Resource.Drawable.checkbox_empty, this.DeselectAll);
            var selectionSavingLoading = new TTMenuButton(TTLocaleHelper.getLocaleBase("selection_Label"), Android.Resource.Drawable.IcMenuSave, this.ShowSelectionManager);
            this.SetMenuButtonArray(new[] { selectionSavingLoading, selectAllButton, deselectAllButton });

            this.SetBottomBarVisible(true);

            /* Create list with list-adapter */
            this.multiEmp_List = new TTListView(this);
            this.multiEmp_List.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.FillParent, RelativeLayout.LayoutParams.FillParent);
            baseView.AddView(this.multiEmp_List);
            
            /* Set the content-view with the created onject */
            this.SetContentView(baseView);
        }
        #region Employee selection
        /// <summary>
        /// Listener for select all button. Selects all employees and adds them to the selectedEmp array.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args object.</param>
        private void SelectAll(object sender, System.EventArgs e)
        {
            // The adapter is null until the first employee fetch has finished, so selecting all
            // before then does nothing.
            var adapter = (TTListAdapter)this.multiEmp_List.Adapter;

            if (adapter != null)
            {
                foreach (var ad in adapter.GetAdapterItems())
                {
                    ad.Selected = true;
                    // Items that are already selected are skipped so that repeated select-all
                    // presses never add duplicates to selectedEmps.
                    if (!this.selectedEmps.Contains(ad))
                    {
                        this.selectedEmps.Add(ad);
                    }
                }

                // The list only redraws the checkbox state of each row after this notification.
                adapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Listener for deselect all button. Deselects all and removes them from the selected employee array list.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args object.</param>
        private void DeselectAll(object sender, System.EventArgs e)
        {
            var adapter = (TTListAdapter)this.multiEmp_List.Adapter;

            if (adapter != null)
            {
                foreach (var ad in adapter.GetAdapterItems())
                {
                    ad.Selected = false;
                }

                // The list is emptied in place instead of replaced, which keeps the same list
                // instance used by the other handlers.
                this.selectedEmps.RemoveRange(0, this.selectedEmps.Count);
                adapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Starts the appointmentlist screen with the selected employee array list.
        /// </summary>
        private void ShowEmps()
        {
            // With nothing selected the appointment screen is not opened and an alert is shown
            // instead.
            if (this.selectedEmps.Count > 0)
            {
                var intent = new Intent(this.BaseContext, typeof(TTAppointmentListScreen));
                var p = new TTAppointListParameters();

                var list = new List<int>();
                foreach (var item in this.selectedEmps)
                {
                    // Each Tag holds the employee id as text, set from the "id" field in
                    // GetEmps_Async; a Tag that is not an integer makes int.Parse throw here.
                    list.Add(int.Parse(item.Tag));
                }

                p.empIDList = list;
                // The parameters travel through the static holder rather than the intent, so they
                // must be set before StartActivity.
                TTActivityParameterHolder.Parameter = p;

                this.StartActivity(intent, true);
            }
            else
            {
                TTMessageHelper.popSimpleAlert(TTLocaleHelper.getLocaleBase("noEmpSelect_ERROR"), TTLocaleHelper.getLocaleBase("otherEmp_Label"));
            }
        }
        #endregion

        #region Get employees
        /// <summary>
        /// Prior to showing screen, <c>GetEmps()</c> obtains all employee data from backend.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // The employee list is fetched again on every resume, not only on creation, so
            // returning to this screen builds a new adapter and the previous selection is dropped
            // with the old rows.
            this.GetEmps();
        }

        /// <summary>
        /// Prepares the activity for obtaining the employee data.
        /// This method disables bottombar and listview to ensure save activity.
        /// In addition it creates a proper <code>ProgressDialog</code>.
        /// </summary>
        private void GetEmps()
        {
            // The bottom bar and list stay disabled until GetEmps_Completed re-enables them, which
            // keeps the user from selecting while the adapter is replaced.
            this.SetBottomBarEnabled(false);
            this.multiEmp_List.Enabled = false;

            // A fetch still running from an earlier resume would otherwise keep its dialog open.
            if (this.pid != null)
            {
                this.pid.Dismiss();
            }

            this.pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("retrieve_INDICATOR"));
            this.pid.Show();

            /* Make async call to the backend. */
            TTAsyncHelper.makeAsyncCall(this.GetEmps_Async, this.GetEmps_Completed);
        }
        #endregion
        #region Selection Manager

        /// <summary>
        /// Provides the ability to save, load or delete your selection.
        /// </summary>
        public void ShowSelectionManager(object _sender, System.EventArgs _e)
        {
            // Create dialog.
            var dlg = new Dialog(this);
            dlg.SetTitle(TTLocaleHelper.getLocaleBase("selection_Label"));
            var listView = new TTListView(this);
            listView.SetBackgroundColor(Android.Graphics.Color.White);

            // Create adapter data.
            List<TTAdapterData> adapterdata = new List<TTAdapterData>
             {  
                    new TTAdapterData {
                        Label = TTLocaleHelper.getLocaleBase("saveSel_Label"),
                        Section = 0,
                        Row = 0,
                        Clicked = delegate(object sender, System.EventArgs e)
                        {
                            dlg.Hide();
                            var tag = (TTAdapterData)sender;
                            // All three rows share the same handler and are told apart only by
                            // their Row value: 0 saves, 1 loads, 2 deletes.
                            this.SelectManager_Clicked(tag.Row);
                        }
                    },
                    new TTAdapterData {
                        Label = TTLocaleHelper.getLocaleBase("loadSel_Label"),
                        Section = 0,
                        Row = 1,
                        Clicked = delegate(object sender, System.EventArgs e)
                        {
                            dlg.Hide();
                            var tag = (TTAdapterData)sender;
                            this.SelectManager_Clicked(tag.Row);
                        }
                    },
                    new TTAdapterData {
                        Label = TTLocaleHelper.getLocaleBase("delSel_Label"),
                        Section = 0,
                        Row = 2,
                        Clicked = delegate(object sender, System.EventArgs e)
                        {
                            dlg.Hide();
                            var tag = (TTAdapterData)sender;
                            this.SelectManager_Clicked(tag.Row);
                        }
                    }
                };

            var myadapter = new TTListAdapter(this, adapterdata, null);
            listView.Adapter = myadapter;
            listView.SetDelegate(myadapter.GetDelegate());
            dlg.SetContentView(listView);
            dlg.Show();
        }

        /// <summary>
        /// Click listener for each row in the save, load and delete list.
        /// </summary>
        /// <param name="row">The row number clicked.</param>
        private void SelectManager_Clicked(int row)
        {
            // The selection is stored as ids each followed by a comma; for example ids 4 and 17
            // are saved as "4,17,".
            if (row == 0)
            {
                var tags = new StringBuilder();
                foreach (var ad in this.selectedEmps)
                {
                    tags.Append(ad.Tag + ",");
                }

                TTStorageHelper.SaveToStorage(tags.ToString(), "multiEmpSelection");
            }

            if (row == 1)
            {
                // Loading starts from an empty selection, so the stored set replaces the current
                // one rather than being merged into it.
                this.DeselectAll(null, null);
                // The adapter is null until an employee fetch has succeeded; there is nothing to
                // tick before then.
                var adapter = (TTListAdapter)this.multiEmp_List.Adapter;
                if (adapter == null)
                {
                    return;
                }
                var adapteritems = adapter.GetAdapterItems();

                var idlist = TTStorageHelper.GetFromStorage("multiEmpSelection");

                if (idlist != null)
                {
                    // Splitting "4,17," also yields an empty final entry, which matches no Tag and
                    // is skipped by the null check below.
                    var splitidlist = idlist.Split(new char[] { ',' });

                    foreach (var empID in splitidlist)
                    {
                        // Ids that are no longer in the fetched list find no row and are silently
                        // ignored.
                        var ad = adapteritems.Find(d => (d.Tag == empID) ? true : false);

                        if (ad != null)
                        {
                            ad.Selected = true;
                            this.selectedEmps.Add(ad);
                        }
                    }
                }

                adapter.NotifyDataSetChanged();
            }

            if (row == 2)
            {
                // Deleting stores "-1" rather than removing the key; on load it matches no
                // employee Tag, so nothing gets selected.
                TTStorageHelper.SaveToStorage("-1", "multiEmpSelection");
            }
        }
        #endregion
        #region Selecting

        /// <summary>
        /// Click/Tap listener for selecting employees. Adds or removes employee from the selected employee array list.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args object.</param>
        private void SelectRow(object sender, System.EventArgs e)
        {
            // The sender is the row data itself, so it doubles as the key for toggling membership
            // in selectedEmps.
            var adtag = (TTAdapterData)sender;
            if (!this.selectedEmps.Contains(adtag))
            {
                adtag.Selected = true;
                this.selectedEmps.Add(adtag);
                ((TTListAdapter)this.multiEmp_List.Adapter).NotifyDataSetChanged();
            }
            else
            {
                adtag.Selected = false;
                this.selectedEmps.Remove(adtag);
                ((TTListAdapter)this.multiEmp_List.Adapter).NotifyDataSetChanged();
            }
        }

        #endregion

        #region Async calls
        /// <summary>
        /// Async call for obtaining the employees.
        /// Assigns a new <code>TTListAdapter</code> to the multiEmp_List and populates the listview.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The event args object.</param>
        private void GetEmps_Async(object sender, System.ComponentModel.DoWorkEventArgs args)
        {
            var emps = new List<TTAdapterData>();

            try
            {
                var empList = TTWebserviceCallHelper.GetEmpList();
                // Row numbers follow the order in which the service returns the employees.
                int i = 0;

                foreach (var v in empList)
                {
                    var row = new TTAdapterData
                    {
                        Label = v["name"].ToString().Replace("\"", string.Empty),
                        Tag = v["id"].ToString(),
                        Section = 0,
                        Row = i
                    };

                    // Row clicks toggle selection through SelectRow.
                    row.Clicked = this.SelectRow;
                    emps.Add(row);

                    i++;
                }

                var adapter = new TTListAdapter(this, emps, Resource.Layout.emp_listitem);

                // The adapter is built on the worker thread but must be attached to the view on
                // the UI thread.
                this.RunOnUiThread(() =>
                    {
                        this.selectedEmps.Clear();
                        this.multiEmp_List.Adapter = adapter;
                        this.multiEmp_List.SetDelegate(adapter.GetDelegate());
                        adapter.NotifyDataSetChanged();
                    });
            }
            catch (TTWebServiceException e)
            {
                // Only TTWebServiceException is caught here; the list then stays without an
                // adapter, while the completion handler still re-enables the controls.
                this.RunOnUiThread(() =>
                    {
                        TTMessageHelper.popSimpleAlert(e.Message, TTLocaleHelper.getLocaleBase("otherEmp_Label"));
                    });
            }
        }

        /// <summary>
        /// Is completed when the async call completes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The event args object.</param>
        private void GetEmps_Completed(object sender, System.ComponentModel.RunWorkerCompletedEventArgs args)
        {
            // This runs whether or not the fetch succeeded, so the controls and progress dialog
            // are always restored.
            this.RunOnUiThread(() =>
                {
                    this.SetBottomBarEnabled(true);
                    this.multiEmp_List.Enabled = true;
                    this.pid.Dismiss();
                });
        }
        #endregion
    }
}
