// Stand-in for Android's Android.App activities and application: lifecycle callbacks, content view, results and the manifest attributes.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// One screen. The host creates it from an Intent, runs OnCreate then OnResume, hands it the
    /// results of the activities it started, and removes it on Finish.
    /// </summary>
    public class Activity : ContextWrapper
    {
        private FrameLayout decor;

        public Activity() { }

        #region properties

        /// <summary>The intent this activity was started with.</summary>
        public Intent Intent { get; set; }
        public string Title { get; set; }
        public ScreenOrientation RequestedOrientation { get; set; }
        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        #endregion

        #region lifecycle (overridden by the app, called by the host)

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        /// <summary>Back finishes the activity unless an override handles it.</summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back) return false;
            Finish();
            return true;
        }

        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        #endregion

        #region content

        public virtual void SetContentView(int layoutResID) => SetContent(LayoutInflater.Inflate(layoutResID, null));
        public virtual void SetContentView(View view) => SetContent(view);

        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            view.LayoutParameters = @params;
            SetContent(view);
        }

        public T FindViewById<T>(int id) where T : View => Decor.FindViewById<T>(id);

        #endregion

        #region results, finishing, threads

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void Finish() => AndroidHost.Current.Finish(this);

        public void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.Current.StartActivity(intent, this, requestCode);

        /// <summary>Runs the action at once on the UI thread, else posts it there.</summary>
        public void RunOnUiThread(Action action) => AndroidHost.Current.RunOnUiThread(action);

        #endregion

        #region stand-in internals

        internal FrameLayout Decor => decor ?? (decor = new FrameLayout(this));
        internal bool Finishing;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal Activity ResultTo;
        internal int RequestCode = -1;
        internal readonly List<(int Code, Result Result, Intent Data)> PendingResults = new List<(int, Result, Intent)>();

        private void SetContent(View view)
        {
            Decor.RemoveAllViews();
            Decor.AddView(view);
        }

        internal void CallCreate() => OnCreate(null);
        internal void CallResume() => OnResume();
        internal void CallActivityResult(int code, Result result, Intent data) => OnActivityResult(code, result, data);

        #endregion
    }

    /// <summary>Base of the app's [Application] class; created before the first activity.</summary>
    public class Application : ContextWrapper
    {
        public Application() { }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) { }

        public virtual void OnCreate() { }

        /// <summary>The application context (set once the host has created the application).</summary>
        public static Context Context => AndroidHost.Current?.Application;
    }

    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    /// <summary>The manifest entry of an activity.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    /// <summary>The manifest entry of the application.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public bool Debuggable { get; set; }
    }
}
