/*
 * Lets the user view, edit, test and save the application's connection and display settings.
 * OnCreate fills the values dictionary from storage through DefaultValues and builds a sectioned
 * list from it. Text rows open TTSettingHelperScreen, which reports back through putSetting;
 * toggle rows write into values directly; a long click clears a value through RemoveSetting. The
 * values dictionary is the working copy that all of these edits change, and saveSettings and the
 * background connection test both read it, so nothing reaches storage until Save is pressed. A
 * footer under the list holds the test button, a version line and a linkified text.
 */
namespace VelreVo
{
    using System;
    using System.Collections.Generic;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.OS;
    using Android.Text.Util;
    using Android.Views;
    using Android.Widget;

    /// <summary>
    /// Activity for processing and changing of application settings.
    /// </summary>
    [Activity(
        Label = "SettingScreen", 
        ConfigurationChanges = ConfigChanges.Orientation)]
    public class TTSettingScreen : TTActivity
    {
        /// <summary>
        /// Holds all settings in key/value pairs.
        /// </summary>
        private Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// Progress dialog for testing the settings.
        /// </summary>
        private ProgressDialog pid;
        
        /// <summary>
        /// Listview that holds the settings to change
        /// </summary>
        private TTListView setting_listview;

        /// <summary>
        /// Variable that signals if this is the first time the user starts the application.
        /// </summary>
        private bool AccountSetup;

        /// <summary>
        /// Called when the activity is first created.
        /// </summary>
        /// <param name="bundle">
        /// If the activity is being re-initialized after previously being shut down then this Bundle contains the data it most recently supplied in onSaveInstanceState(Bundle). <b>Note: Otherwise it is null.</b>
        /// </param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // A missing extra reads as false, so the first-run header below is added only when the
            // caller sets AccountSetup to true explicitly.
            this.AccountSetup = this.Intent.GetBooleanExtra("AccountSetup", false);

            /* Set the title of the activity */
            this.SetTitle(TTLocaleHelper.getLocaleBase("setting_Label"));

            /* Create baseView for this screen */
            var baseView = new RelativeLayout(this);
            baseView.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.FillParent, RelativeLayout.LayoutParams.FillParent);

            /* Create bottom bar buttons */
            var save_Button = new TTBarButton(this, TTLocaleHelper.getLocaleBase("save_Label"), (a, b) => this.saveSettings());
            // Save writes the working copy to storage and finishes with a result; Cancel finishes
            // the activity with nothing written.
            this.AddButtonToBottomBar(save_Button);
            var cancel_Button = new TTBarButton(this, TTLocaleHelper.getLocaleBase("cancel_Label"), (a, b) => this.Finish());
            this.AddButtonToBottomBar(cancel_Button);

            /* Create the deatils about the application. And obtain current settings */
            this.DefaultValues();

            // Each row's Section must match a sectionID in the section list built further down (0
            // user, 1 server, 2 appointment), and Row orders the rows inside that section.
            var adapterdata = new List<TTAdapterData>();

            /* row 0 -- username */
            var username_row = new TTAdapterData
            {
                Label = TTLocaleHelper.getLocaleBase("username_Label"),
                Section = 0,
                Row = 0,
                Tag = "username",
                Value = this.values["username"],
                LongClick = this.OnLongClick
            };
            // The setting is handed over through the static TTActivityParameterHolder before
            // StartActivity, and the helper screen is expected to call putSetting with the row's
            // Tag once the edit is done. PreText is read when the row is clicked, so it shows the
            // latest edited value rather than the one loaded at creation.
            username_row.Clicked = (sender, e) =>
                {
                    var showIntent = new Intent(this.BaseContext, typeof(TTSettingHelperScreen));
                    TTActivityParameterHolder.Parameter = new TTSettingHelperParameters
                    {
                        settingType = SettingType.Text,
                        Tag = username_row.Tag,
                        onComplete = this.putSetting,
                        Title = username_row.Label,
                        PreText = this.GetValue(username_row.Tag)
                    };
                    this.StartActivity(showIntent, true);
                };
            adapterdata.Add(username_row);

            /* row 1 -- password */
            var password_row = new TTAdapterData
            {
                Label = TTLocaleHelper.getLocaleBase("password_Label"),
                Section = 0,
                Row = 1,
                Tag = "password",
                Value = this.values["password"],
                SecureValue = true,
                LongClick = this.OnLongClick
            };
            // Same flow as the username row, but SecureText is requested. PreText is the decrypted
            // password that DefaultValues put into values.
            password_row.Clicked = (sender, e) =>
                {
                    var showIntent = new Intent(this.BaseContext, typeof(TTSettingHelperScreen));
                    TTActivityParameterHolder.Parameter = new TTSettingHelperParameters
                    {
                        settingType = SettingType.SecureText,
                        Tag = password_row.Tag,
                        onComplete = this.putSetting,
                        Title = password_row.Label,
                        PreText = this.GetValue(password_row.Tag)
                    };
                    this.StartActivity(showIntent, true);
                };
            adapterdata.Add(password_row);

            /* row 2 -- server */
            var server_row = new TTAdapterData
            {
                Label = TTLocaleHelper.getLocaleBase("server_Label"),
                Section = 1,
                Row = 0,
                Tag = "server",
                Value = this.values["server"],
                LongClick = this.OnLongClick
            };
            // The server entry is stored without a protocol; testSettings_Async puts http or https
            // in front of it according to ssl_mode.
            server_row.Clicked = (sender, e) =>
                {
                    var showIntent = new Intent(this.BaseContext, typeof(TTSettingHelperScreen));
                    TTActivityParameterHolder.Parameter = new TTSettingHelperParameters
                    {
                        settingType = SettingType.Text,
                        Tag = server_row.Tag,
                        onComplete = this.putSetting,
                        Title = server_row.Label,
                        PreText = this.GetValue(server_row.Tag)
                    };
                    this.StartActivity(showIntent, true);
                };
            adapterdata.Add(server_row);

            /* row 3 -- timeout */
            var timeout_row = new TTAdapterData
            {
                Label = TTLocaleHelper.getLocaleBase("timeout_Label"),
                Section = 1,
                Row = 1,
                Tag = "timeout",
                Value = this.values["timeout"] + "s",
                LongClick = this.OnLongClick
            };
            // PreText comes from values, which holds only the number: with "30" stored, the row
            // shows "30s" while the slider is given "30".
            timeout_row.Clicked = (sender, e) =>
                {
                    var showIntent = new Intent(this.BaseContext, typeof(TTSettingHelperScreen));
                    TTActivityParameterHolder.Parameter = new TTSettingHelperParameters
                    {
                        settingType = SettingType.ShortLongSlider,
                        Tag = timeout_row.Tag,
                        Title = timeout_row.Label,
                        onComplete = this.putSetting,
                        PreText = this.GetValue(timeout_row.Tag)
                    };
                    this.StartActivity(showIntent, true);
                };
            adapterdata.Add(timeout_row);

            /* row 4 -- ssl mode */
            var ssl_Switch = new ToggleButton(this);
            // The switch starts from TTStorageHelper.SSLMode, while values["ssl_mode"] starts from
            // the stored string. If that string is empty and the switch is never touched,
            // saveSettings still writes "false".
            ssl_Switch.Checked = TTStorageHelper.SSLMode;
            // A toggle changes only the working copy; storage and TTStorageHelper.SSLMode change
            // only when Save is pressed.
            ssl_Switch.CheckedChange += delegate(object sender, CompoundButton.CheckedChangeEventArgs e) 
                {
                    if (ssl_Switch.Checked)
                    {
                        this.values["ssl_mode"] = "true";
                    }
                    else
                    {
                        this.values["ssl_mode"] = "false";
                    }
                };

            // This row sets no LongClick and no Value, so it cannot be cleared by a long press;
            // its state lives entirely in the switch.
            var sslRow = new TTAdapterData
            {
                Label = TTLocaleHelper.getLocaleBase("ssl_Label"),
                Section = 1,
                Row = 2,
                Tag = "ssl_mode",
                AccessoryView = ssl_Switch
            };
            adapterdata.Add(sslRow);

            /* row 0 App -- App Color */
            var empColor_Switch = new ToggleButton(this);
            empColor_Switch.Checked = TTStorageHelper.colorEmpAppointments;
            // Works like the SSL switch: it writes "true" or "false" into values, and saveSettings
            // applies it to TTStorageHelper.colorEmpAppointments.
            empColor_Switch.CheckedChange += delegate(object sender, CompoundButton.CheckedChangeEventArgs e) 
                {
                    if (empColor_Switch.Checked)
                    {
                        this.values["colorEmp"] = "true";
                    }
                    else
                    {
                        this.values["colorEmp"] = "false";
                    }               
                };

            var empColorRow = new TTAdapterData
            {
                Label = TTLocaleHelper.getLocaleBase("empColor_Label"),
                Section = 2,
                Row = 0,
                Tag = "colorEmp",
                AccessoryView = empColor_Switch
            };
            adapterdata.Add(empColorRow);

            /* Create listview */
            this.setting_listview = new TTListView(this);
            var setting_layoutparam = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.FillParent, RelativeLayout.LayoutParams.FillParent);
            // The list fills the parent and is centred in it; the bottom bar is added outside this
            // layout through the base activity.
            setting_layoutparam.AddRule(LayoutRules.CenterInParent, RelativeLayout.True);
            this.setting_listview.LayoutParameters = setting_layoutparam;
           
            /* Create list of sections, to describe the 'layout' of the listview.*/
            var section = new List<TTSection>();
            section.Add(new TTSection { sectionID = 0, Title = TTLocaleHelper.getLocaleBase("userSec_Label") });
            section.Add(new TTSection { sectionID = 1, Title = TTLocaleHelper.getLocaleBase("serverSec_Label") });
            section.Add(new TTSection { sectionID = 2, Title = TTLocaleHelper.getLocaleBase("appointment_Label") });

            /* Create the view that serves as the footer for the list. */
            var footerView = new RelativeLayout(this);
            footerView.LayoutParameters = new Android.Widget.AbsListView.LayoutParams(Android.Widget.AbsListView.LayoutParams.FillParent, Android.Widget.AbsListView.LayoutParams.FillParent);

            RelativeLayout.LayoutParams testButtonLayoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.FillParent, RelativeLayout.LayoutParams.WrapContent);
            testButtonLayoutParams.AddRule(LayoutRules.AlignParentTop);
            testButtonLayoutParams.AddRule(LayoutRules.CenterHorizontal);
            var testSettingsButton = new Button(this);
            testSettingsButton.LayoutParameters = testButtonLayoutParams;
            // The footer's RelativeLayout rules below position each view by the Id of the view
            // above it, so these three ids must be non-zero and distinct within the footer.
            testSettingsButton.Id = 9001;
            testSettingsButton.SetText(TTLocaleHelper.getLocaleBase("testSettings_Label"), TextView.BufferType.Normal);
            testSettingsButton.Click += this.TestSettings;

            RelativeLayout.LayoutParams versionTextLayoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
            versionTextLayoutParams.AddRule(LayoutRules.Below, testSettingsButton.Id);
            versionTextLayoutParams.AddRule(LayoutRules.CenterHorizontal);
            var versionText = new TextView(this);
            versionText.LayoutParameters = versionTextLayoutParams;
            versionText.Id = 9002;
            versionText.SetTextColor(Color.Black);
            // Shows the stored application version followed by the build date that
            // TTAssemblyHelper reads for this context, in short date format.
            versionText.SetText(TTLocaleHelper.getLocaleBase("version_Label") + " " + TTStorageHelper.appVersion + " (" + TTAssemblyHelper.RetrieveBuildDate(this).ToShortDateString() + ")", TextView.BufferType.Normal);

            RelativeLayout.LayoutParams ttUriTextLayoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
            ttUriTextLayoutParams.AddRule(LayoutRules.Below, versionText.Id);
            ttUriTextLayoutParams.AddRule(LayoutRules.CenterHorizontal);
            var ttUriText = new TextView(this);
            ttUriText.LayoutParameters = ttUriTextLayoutParams;
            ttUriText.Id = 9003;
            ttUriText.SetTextColor(Color.Black);
            ttUriText.SetText(TTLocaleHelper.getLocaleBase("ttUri_Label"), TextView.BufferType.Normal);
            // Linkify turns any web address inside the localized text into a tappable link.
            Linkify.AddLinks(ttUriText, MatchOptions.WebUrls);


            footerView.AddView(testSettingsButton);
            footerView.AddView(versionText);
            footerView.AddView(ttUriText);
            // Because a footer view is added, the list's Adapter property returns a
            // HeaderViewListAdapter wrapper, and putSetting, RemoveSetting and cancelSettings
            // unwrap it before use.
            this.setting_listview.AddFooterView(footerView);
            
            /* If it is the first run show the header */
            if (this.AccountSetup)
            {
                var headerView = new TextView(this);
                headerView.SetTextColor(Color.Black);
                headerView.Text = TTLocaleHelper.getLocaleBase("firstSetup_MESSAGE");
                Linkify.AddLinks(headerView, MatchOptions.WebUrls);
                
                // Shown only on the first-run path; the message's web links are made tappable like
                // the footer text.
                this.setting_listview.AddHeaderView(headerView);
            }

            /* Create listadapter */
            var adapter = new TTListAdapter(this, adapterdata, Resource.Layout.Login_settings_listitem, section);

            /* Add the custom made adapter, and delegate to the listview */
            this.setting_listview.Adapter = adapter;
            // The delegate from the adapter routes the list's click and long-click events to each
            // row's Clicked and LongClick handlers.
            this.setting_listview.SetDelegate(adapter.GetDelegate());

            /* Add listview from baseView */
            baseView.AddView(this.setting_listview);
            // Makes the Save and Cancel buttons added earlier visible.
            this.SetBottomBarVisible(true);

            /* Set contentview with baseview */
            this.SetContentView(baseView);
        }
        #region Test Settings
        /// <summary>
        /// Prepares and starts the testSettings thread.
        /// </summary>
        /// <param name="sender"> The sender.</param>
        /// <param name="e">The event args object.</param>
        private void TestSettings(object sender, EventArgs e)
        {
            // The dialog is kept in pid so that testSettings_Completed can dismiss it once the
            // background test ends.
            this.pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("testing_INDICATOR"));
            this.pid.Show();

            // testSettings_Async runs off the UI thread and testSettings_Completed runs after it,
            // whether the test passed or failed.
            TTAsyncHelper.makeAsyncCall(this.testSettings_Async, this.testSettings_Completed);
        }
        #endregion
        #region Obtaining settings
        /// <summary>
        /// Obtain the default settings from storage.
        /// </summary>
        private void DefaultValues()
        {
            // Values are added with Add, so this method may run only once per instance; a second
            // call would throw on the duplicate keys. A missing stored value becomes an empty
            // string, which keeps later CompareTo calls off null.
            values.Add("server", TTStorageHelper.GetFromStorage("server") ?? string.Empty);
            values.Add("username", TTStorageHelper.GetFromStorage("username") ?? string.Empty);
            values.Add("colorEmp", TTStorageHelper.GetFromStorage("colorEmp") ?? string.Empty);
            values.Add("ssl_mode", TTStorageHelper.GetFromStorage("ssl_mode") ?? string.Empty);

            // Only a non-empty stored password is decrypted; a null or empty one becomes an empty
            // string without calling TTCryptHelper.
            if (TTStorageHelper.GetFromStorage("password") == null || TTStorageHelper.GetFromStorage("password") == string.Empty)
            {
                values.Add("password", TTStorageHelper.GetFromStorage("password") ?? string.Empty);
            }
            else
            {
                // The password is kept in plain form in values and encrypted again only when it is
                // saved or passed to the logon test.
                values.Add("password", TTCryptHelper.Decrypt(TTStorageHelper.GetFromStorage("password")) ?? string.Empty);
            }
            
            values.Add("timeout", TTStorageHelper.GetFromStorage("timeout") ?? string.Empty);

            // An empty timeout, whether never set or cleared by RemoveSetting and then saved,
            // falls back to 30, so the row shows "30s".
            if (values["timeout"].CompareTo(string.Empty) == 0)
            {
                values["timeout"] = "30";
            }
        }
        #endregion
        #region Interaction with Change Method
        /// <summary>
        /// Updates the view and the data.
        /// The method is called by the method in TTSettingHelperScreen.
        /// </summary>
        /// <param name="setting">The setting to replace.</param>
        /// <param name="_value">The value.</param>
        public void putSetting(string setting, object _value)
        {
            // The helper screen passes a List<string>, and only its first element is used.
            var value = (List<string>)_value;

            var headerAdapter = (HeaderViewListAdapter)this.setting_listview.Adapter; 
            // The TTListAdapter sits inside the header/footer wrapper, so it is taken from
            // WrappedAdapter.
            var adapter = (TTListAdapter)headerAdapter.WrappedAdapter;
            var adapteritems = adapter.GetAdapterItems();

            // Rows are matched by Tag, which is the same string as the key in values.
            var toChange = adapteritems.Find(d => (d.Tag == setting) ? true : false);

            if (toChange != null)
            {
                if (toChange.Tag.CompareTo("timeout") == 0)
                {
                    // Only the timeout row gets the "s" suffix for display; values keeps the bare
                    // number because int.Parse in the test and the stored setting expect digits
                    // only.
                    toChange.Value = value[0] + "s";
                }
                else
                {
                    toChange.Value = value[0];
                }

                if (this.values.ContainsKey(setting))
                {
                    this.values.Remove(setting);
                }

                // Removing first and then adding has the same effect as assigning by key, and it
                // also works for a key that is not there yet.
                this.values.Add(setting, value[0]);
            }

            // Runs even when no row matched, which just redraws the list unchanged.
            adapter.NotifyDataSetChanged();
        }
        #endregion
        #region Removal
        /// <summary>
        /// Long click listener. Listens for long touch and asks the user if he/she want to throw away the current setting.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args object.</param>
        private void OnLongClick(object sender, EventArgs e)
        {
            var data = (TTAdapterData)sender;
            var alert = new Android.App.AlertDialog.Builder(this);
            alert.SetMessage(TTLocaleHelper.getLocaleBase("delete_CONFIRM"));
            // Clearing takes effect in the working copy only; the stored value stays until Save
            // writes the empty string.
            alert.SetPositiveButton(TTLocaleHelper.getLocaleBase("yes_Label"), (a, b) => this.RemoveSetting(data.Tag));
            alert.SetNegativeButton(TTLocaleHelper.getLocaleBase("no_Label"), (a, b) => { return; });
            alert.Create().Show();
        }

        /// <summary>
        /// Removes the setting from the datasource and 'redraws' the view.
        /// </summary>
        /// <param name="_setting">The setting key to remove (<code>string</code>).</param>
        private void RemoveSetting(string _setting)
        {
            // The indexer assigns rather than adds, so the key must already exist; every row that
            // has a long-click handler has a key loaded by DefaultValues.
            this.values[_setting] = string.Empty;

            var headerAdapter = (HeaderViewListAdapter)this.setting_listview.Adapter; 
            var adapter = (TTListAdapter)headerAdapter.WrappedAdapter;
            var adapteritems = adapter.GetAdapterItems();

            var toRemove = adapteritems.Find(d => (d.Tag == _setting) ? true : false);
            // Only rows registered with OnLongClick reach this method, and all of them are in the
            // adapter, so Find returns a row here.
            toRemove.Value = string.Empty;

            adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Get the value of thet setting key.
        /// </summary>
        /// <param name="key">setting key to get the value from.</param>
        /// <returns>A <code>string</code> containing the desired value. <b>Note: Otherwise it is empty.</b></returns>
        private string GetValue(string key)
        {
            // Keys that were never loaded return an empty string instead of throwing.
            if (this.values.ContainsKey(key))
            {
                return this.values[key];
            }

            return string.Empty;
        }
        #endregion
        #region Saving and cancelling
        /// <summary>
        /// Save the settings and returns <code>RESULT_OK</code> and a refresh intent to calling activity.
        /// </summary>
        public void saveSettings()
        {
            // The logon session is cleared first so that a session opened under the previous
            // settings is not kept alongside the new ones.
            TTLogonHelper.ClearLogonSession();
            TTStorageHelper.SaveToStorage(this.values["server"], "server");
            TTStorageHelper.SaveToStorage(this.values["username"], "username");
            // The password goes to storage encrypted; DefaultValues decrypts it again on the next
            // open.
            TTStorageHelper.SaveToStorage(TTCryptHelper.Encrypt(this.values["password"]), "password");
            TTStorageHelper.SaveToStorage(this.values["timeout"], "timeout");

            // Anything other than exactly "true", including an empty string, is saved as "false"
            // and turns the flag off.
            if (this.values["colorEmp"].CompareTo("true") == 0)
            {
                TTStorageHelper.colorEmpAppointments = true;
                TTStorageHelper.SaveToStorage("true", "colorEmp");
            }
            else
            {
                TTStorageHelper.colorEmpAppointments = false;
                TTStorageHelper.SaveToStorage("false", "colorEmp");
            }

            // Same rule as the colour flag: both the in-memory SSLMode and the stored string are
            // updated, so the change applies without reading storage again.
            if (this.values["ssl_mode"].CompareTo("true") == 0)
            {
                TTStorageHelper.SSLMode = true;
                TTStorageHelper.SaveToStorage("true", "ssl_mode");
            }
            else
            {
                TTStorageHelper.SSLMode = false;
                TTStorageHelper.SaveToStorage("false", "ssl_mode");
            }

            var returnIntent = new Intent();
            // The caller receives Result.Ok together with a Refresh extra set to true.
            returnIntent.PutExtra("Refresh", true);
            this.SetResult(Result.Ok, returnIntent);
            this.Finish();
        }

        /// <summary>
        /// Does not save the settings and returns <code>RESULT_CANCELED</code> and original intent to calling activity.
        /// </summary>
        public void cancelSettings()
        {
            // Unwraps the TTListAdapter from the header/footer wrapper, as putSetting does.
            var headerAdapter = (HeaderViewListAdapter)this.setting_listview.Adapter; 
            var adapter = (TTListAdapter)headerAdapter.WrappedAdapter;
            var adapteritems = adapter.GetAdapterItems();

            foreach (var item in adapteritems)
            {
                // Each row gets the raw stored string, without the "s" suffix or the decryption
                // that DefaultValues and the row setup apply; the values dictionary itself is left
                // unchanged.
                item.Value = TTStorageHelper.GetFromStorage(item.Tag);
            }

            adapter.NotifyDataSetChanged();
            this.Finish();
        }
        #endregion

        #region Async calls

        /// <summary>
        /// Async call for testing the settings.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args object.</param>
        private void testSettings_Async(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // The sender is the BackgroundWorker running this method, kept so that a failure can
            // request cancellation.
            var asyncTestSettings = (System.ComponentModel.BackgroundWorker)sender;

            try
            {
                // Obtain protocol from the ssl mode.
                var protocol = (this.values["ssl_mode"] == "true") ? "https://" : "http://";

                // If server name is not empty perform logon.
                if (this.values["server"].CompareTo(string.Empty) != 0)
                {
                    // The logon uses the unsaved working values, so settings can be tested before
                    // they are saved. The password is encrypted here as it would be in storage,
                    // and the timeout must parse as an integer.
                    TTLogonHelper.LogOnLorbeZo(
                        protocol, 
                        this.values["server"], 
                        this.values["username"], 
                        TTCryptHelper.Encrypt(this.values["password"]), 
                        int.Parse(this.values["timeout"]));
                }
                else
                {
                    // An empty server is reported through the same catch block as a failed logon,
                    // so the user sees the localized message.
                    throw new TTWebServiceException(TTLocaleHelper.getLocaleBase("serverIncomplete_ERROR"));
                }
            }
            catch (TTWebServiceException ex)
            {
                this.RunOnUiThread(() =>
                {
                    TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("setting_Label"));
                });

                // Setting Cancel makes the completed event report Cancelled, which suppresses the
                // success toast in testSettings_Completed.
                e.Cancel = true;
                asyncTestSettings.CancelAsync();
            }
        }

        /// <summary>
        /// Test settings completed even listener. Clear the Enabled settings on UI and shows a success message when allowed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args or occured error.</param>
        private void testSettings_Completed(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            this.RunOnUiThread(() =>
            {
                // Re-enables the list and the bottom bar and closes the progress dialog on the UI
                // thread, on success and failure alike.
                this.setting_listview.Enabled = true;
                this.SetBottomBarEnabled(true);
                this.pid.Dismiss();
            });

            // A test that threw anything other than a TTWebServiceException (a cleared timeout, for
            // example) did not pass either, so it shows no success toast.
            if (!e.Cancelled && e.Error == null)
            {
                this.RunOnUiThread(() =>
                    {
                        // Only a test that neither set Cancel nor threw reaches this point and
                        // shows the localized success toast.
                        TTMessageHelper.popSimpleToast(TTLocaleHelper.getLocaleBase("connectionSettings_SUCCESS"));
                    });
            }
        }
        #endregion
    }
}
