/*
 * Builds the start screen and drives the logon flow. OnCreate lays out a background, an empty
 * button set, a settings menu entry and a centred not-logged-in message, then calls LogonLorbeZo.
 * LogonLorbeZo shows a blocking progress dialog and runs logon_Async on a background worker, which
 * picks a logon path from the stored settings and cancels the work on missing credentials or a
 * web-service error. logon_Completed then either fills the button set with one button per
 * authorised feature, or puts the message back and offers settings, login or logout through
 * dialogs and menu entries. Returning from another activity with a Refresh extra starts the logon
 * again.
 */
namespace VelreVo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;
    using System.ComponentModel;
    using System.Diagnostics;
    using Android.Graphics;

    #region LorbeZo Start Activity class

    /// <summary>
    /// The start screen of the application
    /// </summary>
    [Activity(Label = "@string/ApplicationName", MainLauncher = true, Icon = "@drawable/icon", ConfigurationChanges =Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Keyboard, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainScreen : TTActivity
    {
        #region member fields

        /// <summary>
        /// Created anew by each LogonLorbeZo call, which overwrites the previous reference, and
        /// dismissed on the UI thread in logon_Completed.
        /// </summary>
        private ProgressDialog pid;
        private RelativeLayout rel_Lay;
        /// <summary>
        /// Created without data, so it shows nothing until logon_Completed hands it a list and
        /// redraws it.
        /// </summary>
        private TTButtonSet btnSet;
        /// <summary>
        /// Removed when feature buttons are shown and re-added otherwise.
        /// </summary>
        private TextView notLoggedIn_View;

        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            //set titlebar text
            SetTitle("LorbeZo");

            rel_Lay = new RelativeLayout(this);
            rel_Lay.SetBackgroundResource(Resource.Drawable.background);
            // FillParent in both directions, so the background covers the screen.
            rel_Lay.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);
            SetContentView(rel_Lay);

            btnSet = new TTButtonSet(this);
            rel_Lay.AddView(btnSet);

            //add settings button to menu
            TTMenuButton toggleSetting = new TTMenuButton(TTLocaleHelper.getLocaleBase("setting_Label"), Resource.Drawable.action_settings,
                delegate { Intent intent = new Intent(this, typeof(TTSettingScreen));
                           StartActivity(intent, true); 
                });
            AddButtonToMenu(toggleSetting);

            notLoggedIn_View = new TextView(this);
            // Full width and wrap-content height, centred, so the message sits in the
            // middle of the screen above the empty button set.
            RelativeLayout.LayoutParams lay = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
            lay.AddRule(LayoutRules.CenterInParent);
            notLoggedIn_View.LayoutParameters = lay;
            notLoggedIn_View.Text = TTLocaleHelper.getLocaleBase("noLogin_MESSAGE");
            notLoggedIn_View.SetTextColor(Color.White);
            notLoggedIn_View.SetTextSize(Android.Util.ComplexUnitType.Sp, 15);
            notLoggedIn_View.Gravity = GravityFlags.CenterHorizontal;
            notLoggedIn_View.SetBackgroundColor(Color.Transparent);
            rel_Lay.AddView(notLoggedIn_View);

            SetBottomBarVisible(false);

            // Logon starts straight from OnCreate; every later logon (menu entries, login dialog,
            // refresh) goes through the same method.
            LogonLorbeZo();
        }
        
        public void LogonLorbeZo()
        {
            // Not cancelable, so the user waits until logon_Completed dismisses it.
            pid = TTAsyncHelper.GetProgressDialog(this, TTLocaleHelper.getLocaleBase("logOn_INDICATOR"));
            pid.SetCancelable(false);
            pid.Show();

            // logon_Async runs off the UI thread, so it touches the UI only through RunOnUiThread;
            // logon_Completed reads e.Cancelled to choose what to show.
            TTAsyncHelper.makeAsyncCall(new DoWorkEventHandler(logon_Async), new RunWorkerCompletedEventHandler(logon_Completed));
        }

        private void logon_Async(object sender, DoWorkEventArgs e)
        {
            // Restores the SSL flag before any request is made, and only when a value was stored;
            // an empty string leaves SSLMode as it is.
            if (TTStorageHelper.GetFromStorage("ssl_mode").CompareTo("") != 0)
                TTStorageHelper.SSLMode = bool.Parse(TTStorageHelper.GetFromStorage("ssl_mode"));

            BackgroundWorker bw = (BackgroundWorker)sender;
            // With all settings present, a missing session leads to a logon that can use the
            // stored credentials, because LogOnLorbeZo falls back to them when no username and
            // password are cached in memory.
            if (TTStorageHelper.settingsCheck() == TTStorageHelper.SettingCheckResult.All)
            {
                try
                {
                    // An existing session, meaning empID and token are both non-negative, skips
                    // the logon, the colour flag and the authorisation fetch.
                    if (!TTLogonHelper.CheckLogonSession())
                    {
                        TTLogonHelper.LogOnLorbeZo();
                        if (TTStorageHelper.GetFromStorage("colorEmp").CompareTo("") != 0)
                            TTStorageHelper.colorEmpAppointments = bool.Parse(TTStorageHelper.GetFromStorage("colorEmp"));
                        // CheckAuth runs after the logon because it sends the empID that the logon
                        // has just stored.
                        TTLogonHelper.CheckAuth();
                    }
                }
                catch (TTWebServiceException ex)
                {
                    // A web-service failure shows its message on the UI thread and cancels the
                    // work, so logon_Completed sees e.Cancelled and builds no feature buttons.
                    // Exceptions of other types are not caught here.
                    this.RunOnUiThread(() => { TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("login_Label")); });
                    bw.CancelAsync();
                    e.Cancel = true;
                }
            }
            else if (TTStorageHelper.settingsCheck() == TTStorageHelper.SettingCheckResult.Server)
            {
                // With only the server set, logon relies on credentials cached in memory. Without
                // them the work is cancelled, and logon_Completed then offers the username and
                // password dialog.
                if (TTStorageHelper.currUsername == null || TTStorageHelper.currPassword == null)
                {
                    e.Cancel = true;
                    return;
                }
                try
                {
                    if (!TTLogonHelper.CheckLogonSession())
                    {
                        TTLogonHelper.LogOnLorbeZo();
                        if (TTStorageHelper.GetFromStorage("colorEmp").CompareTo("") != 0)
                            TTStorageHelper.colorEmpAppointments = bool.Parse(TTStorageHelper.GetFromStorage("colorEmp"));
                        TTLogonHelper.CheckAuth();
                    }
                }
                catch (TTWebServiceException ex)
                {
                    this.RunOnUiThread(() => { TTMessageHelper.popSimpleAlert(ex.Message, TTLocaleHelper.getLocaleBase("login_Label")); });
                    bw.CancelAsync();
                    e.Cancel = true;
                }
            }
            else
                this.RunOnUiThread(() => { e.Cancel=true; });
        }

        /// <summary>
        /// Runs when the worker finishes. It resets the menu, the buttons and the bottom bar, and
        /// chooses on the UI thread between the settings alert, the logout entry and the login
        /// dialog. It then builds the feature buttons when shouldLoad was set.
        /// </summary>
        private void logon_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // Drops the menu entry at index 1, before a login or logout entry may be added again
            // below.
            this.RemoveButtonFromMenu(1);
            // Clear empties the list the button set holds, which is the list built by the previous
            // completion, and redraws it empty.
            btnSet.Clear();
            SetBottomBarVisible(false);
            var lorbeZoActions = new List<TTAdapterData>();
            // Next free position in the button column. Each authorised feature takes the current
            // value and increments it, so rows stay consecutive from 0.
            int row = 0;

            // Set only inside the UI-thread delegate below and read after it.
            bool shouldLoad = false;

            this.RunOnUiThread(delegate
            {
                pid.Dismiss();
                // With no settings at all, the alert's callback opens the settings screen in
                // account-setup mode, but only while putThroughSettings is still true.
                if (TTStorageHelper.settingsCheck() == TTStorageHelper.SettingCheckResult.None)
                {
                    TTMessageHelper.popSimpleAlert(this, TTLocaleHelper.getLocaleBase("setLorbeZoAccount_ERROR"), TTLocaleHelper.getLocaleBase("setting_Label"),
                        delegate { 
                            if (putThroughSettings)
                            {
                                Intent intent = new Intent(this, typeof(TTSettingScreen));
                                intent.PutExtra("AccountSetup", true);
                                StartActivity(intent, true);
                            }
                        });
                }
                else if (TTStorageHelper.settingsCheck() == TTStorageHelper.SettingCheckResult.Server)
                {
                    // With server settings and a successful logon, the logout entry clears the
                    // session and logs on again. That run cancels, because the cached credentials
                    // are gone, so it ends in the login dialog.
                    if (!e.Cancelled)
                    {
                        shouldLoad = true;
                        this.AddButtonToMenu(new TTMenuButton(TTLocaleHelper.getLocaleBase("logout_Label"), Resource.Drawable.ic_menu_logon,
                        delegate
                        {
                            TTLogonHelper.ClearLogonSession();
                            this.LogonLorbeZo();
                        }));
                    }
                    else
                    {
                        // After a cancelled logon with server settings, builds a username and
                        // password dialog from a layout and adds a login menu entry that retries
                        // without new input.
                        LayoutInflater li = LayoutInflater.From(this);
                        View view = li.Inflate(Resource.Layout.tt_username_password_box, null);
                        EditText usernameBox = view.FindViewById<EditText>(Resource.Id.inputUsername);
                        EditText passwordBox=view.FindViewById<EditText>(Resource.Id.inputPassword);
                        usernameBox.Hint = TTLocaleHelper.getLocaleBase("username_Label");
                        passwordBox.Hint = TTLocaleHelper.getLocaleBase("password_Label");

                        AlertDialog.Builder alert = new AlertDialog.Builder(this);
                        alert.SetNegativeButton(TTLocaleHelper.getLocaleBase("cancel_Label"),
                            delegate {
                                return;
                            });
                        alert.SetPositiveButton(TTLocaleHelper.getLocaleBase("login_Label"),
                            delegate {
                                // Credentials are stored only when both Text values are non-null,
                                // with the password kept encrypted; LogonLorbeZo is called either
                                // way.
                                if (usernameBox.Text != null && passwordBox.Text != null)
                                {
                                    TTStorageHelper.currUsername = usernameBox.Text;
                                    TTStorageHelper.currPassword = TTCryptHelper.Encrypt(passwordBox.Text);
                                }
                                LogonLorbeZo();
                            }
                        );
                        alert.SetView(view);

                        // The dialog is handed to dialogStack rather than shown here.
                        TTStorageHelper.dialogStack.AddDialog(alert.Create());

                        AddButtonToMenu(new TTMenuButton(TTLocaleHelper.getLocaleBase("login_Label"), Resource.Drawable.ic_menu_logon,
                        delegate
                        {
                            LogonLorbeZo();
                        }));
                    }
                }
                else
                {
                    // Any other settings result, including All, loads the feature buttons unless
                    // the work was cancelled.
                    if (!e.Cancelled)
                        shouldLoad = true;
                }
            });


            if (shouldLoad)
            {
                rel_Lay.RemoveView(notLoggedIn_View);
                // The time-registration button checks these four flags directly;
                // authorizeTimeRegister is not consulted.
                if (TTStorageHelper.authorizeBook || TTStorageHelper.authorizeSignOn || TTStorageHelper.authorizeSignOff || TTStorageHelper.authorizeBookingList)
                {
                    TTAdapterData timeRegister_btn = new TTAdapterData();
                    timeRegister_btn.Label = TTLocaleHelper.getLocaleBase("timeRegister_Label");
                    timeRegister_btn.ImageResource = Resource.Drawable.clocks;
                    // Row becomes the insertion index in the button column, so with only leave and
                    // appointment rights those two buttons get rows 0 and 1.
                    timeRegister_btn.Row = row;
                    timeRegister_btn.Margin = 1;
                    timeRegister_btn.Clicked = delegate { Intent intent = new Intent(this.BaseContext, typeof(TTTimeRegisterScreen)); 
                                                            // Each feature button builds its intent on
                                                            // BaseContext and adds NewTask before starting the
                                                            // screen.
                                                            intent.AddFlags(ActivityFlags.NewTask);
                                                            StartActivity(intent, true); };
                    row++;
                    lorbeZoActions.Add(timeRegister_btn);
                }
                if (TTStorageHelper.authorizeLeave)
                {
                    TTAdapterData leave_btn = new TTAdapterData();
                    leave_btn.Label = TTLocaleHelper.getLocaleBase("leave_Label");
                    leave_btn.ImageResource = Resource.Drawable.walk1;
                    leave_btn.Row = row;
                    leave_btn.Margin = 1;
                    leave_btn.Clicked = delegate { Intent intent = new Intent(this.BaseContext, typeof(TTLeaveScreen));
                                                    intent.AddFlags(ActivityFlags.NewTask);
                                                    StartActivity(intent, true); };
                    row++;
                    lorbeZoActions.Add(leave_btn);
                }
                if (TTStorageHelper.authorizeAppointment)
                {
                    TTAdapterData appointment_btn = new TTAdapterData();
                    appointment_btn.Label = TTLocaleHelper.getLocaleBase("appointment_Label");
                    appointment_btn.ImageResource = Resource.Drawable.cal;
                    appointment_btn.Row = row;
                    appointment_btn.Margin = 1;
                    appointment_btn.Clicked = delegate { Intent intent = new Intent(this.BaseContext, typeof(TTAppointmentMainScreen));
                                                         intent.AddFlags(ActivityFlags.NewTask);
                                                            StartActivity(intent, true); };
                    row++;
                    lorbeZoActions.Add(appointment_btn);
                }

                // Full width and wrap-content height, centred in the parent, so the button column
                // sits in the middle of the screen where the message was.
                RelativeLayout.LayoutParams relayLayouParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
                relayLayouParams.AddRule(LayoutRules.CenterInParent);

                // SetAdapterData only stores the list, and Redraw builds the buttons from it, so
                // Redraw must come after it.
                btnSet.SetAdapterData(lorbeZoActions);
                btnSet.LayoutParameters = relayLayouParams;
                btnSet.Redraw();
            }
            else
            {
                // Removing first means the message is attached exactly once, since adding a view
                // that already has a parent throws.
                rel_Lay.RemoveView(notLoggedIn_View);
                rel_Lay.AddView(notLoggedIn_View);
            }
        }

        #region event handlers

        /// <summary>
        /// Only a returned intent carrying Refresh=true triggers a new logon. Clearing
        /// putThroughSettings stops the no-settings alert from sending the user back to settings.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (data != null && data.GetBooleanExtra("Refresh", false) == true)
            {
                putThroughSettings = false;
                LogonLorbeZo();
            }
        }

        #endregion

        #region private vars

        /// <summary>
        /// Stays true until the first refresh returned from another screen, and gates the settings
        /// redirect in the no-settings alert.
        /// </summary>
        private bool putThroughSettings = true;

        #endregion
    }
    #endregion
}
