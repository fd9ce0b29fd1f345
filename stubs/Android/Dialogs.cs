// Stand-in for Android's Android.App dialogs: Dialog, AlertDialog and its Builder, ProgressDialog, DatePickerDialog and TimePickerDialog.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// A window over its activity. Show adds it to the host's open dialogs, Hide keeps it open but
    /// invisible, Dismiss closes it and raises DismissEvent (posted, as Android does).
    /// </summary>
    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context) { Context = context; }

        public Context Context { get; }

        public event EventHandler DismissEvent;

        public void SetTitle(string title) => Title = title;
        public void SetContentView(View view) => Content = view;
        public void SetCancelable(bool flag) => Cancelable = flag;

        public void Show() => AndroidHost.Current.ShowDialog(this);
        public void Hide() => Hidden = true;

        public void Dismiss()
        {
            if (!Showing) return;
            Showing = false;
            Hidden = false;
            AndroidHost.Current.Post(() => DismissEvent?.Invoke(this, EventArgs.Empty));
        }

        #region stand-in internals

        internal string Title;
        internal View Content;
        internal bool Cancelable = true;
        internal bool Showing;
        internal bool Hidden;
        internal readonly List<(int Which, string Text, Action Click)> Buttons = new List<(int, string, Action)>();

        /// <summary>A button runs its handler, then dismisses the dialog.</summary>
        internal void AddButton(int which, string text, Action click)
        {
            Buttons.RemoveAll(b => b.Which == which);
            Buttons.Add((which, text, () => { click?.Invoke(); Dismiss(); }));
            Buttons.Sort((a, b) => a.Which.CompareTo(b.Which));
        }

        #endregion
    }

    /// <summary>A dialog with title, message, an optional view and up to three buttons.</summary>
    public class AlertDialog : Dialog
    {
        protected AlertDialog(Context context) : base(context) { }

        internal string Message;

        public void SetMessage(string message) => Message = message;

        /// <summary>Builds an AlertDialog; the button handlers run before the dialog dismisses.</summary>
        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { dialog.SetTitle(title); return this; }
            public Builder SetMessage(string message) { dialog.SetMessage(message); return this; }
            public Builder SetView(View view) { dialog.SetContentView(view); return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.AddButton(-1, text, () => handler?.Invoke(dialog, new DialogClickEventArgs(-1)));
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.AddButton(-2, text, () => handler?.Invoke(dialog, new DialogClickEventArgs(-2)));
                return this;
            }

            /// <summary>
            /// Create returns the one dialog this builder has been filling, so calling it twice
            /// gives the same object. Android builds a new dialog on each Create.
            /// </summary>
            public AlertDialog Create() => dialog;
        }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    /// <summary>A dialog showing a message and a spinner.</summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        /// <summary>
        /// The style is ignored, so a dialog set to Horizontal behaves like a spinner, whereas
        /// Android then shows a horizontal progress bar.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) { }
    }

    /// <summary>A dialog holding a DatePicker; its picker reports changes to OnDateChanged, "Set" reports the date.</summary>
    public class DatePickerDialog : AlertDialog, DatePicker.IOnDateChangedListener
    {
        private DatePicker picker;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
            : this(context, 0, callBack, year, monthOfYear, dayOfMonth) { }

        public DatePickerDialog(Context context, IOnDateSetListener callBack, int year, int monthOfYear, int dayOfMonth)
            : this(context, 0, callBack, year, monthOfYear, dayOfMonth) { }

        public DatePickerDialog(Context context, int theme, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
            : base(context)
        {
            Build(year, monthOfYear, dayOfMonth, () => callBack?.Invoke(this, new DateSetEventArgs(picker.Year, picker.Month, picker.DayOfMonth)));
        }

        public DatePickerDialog(Context context, int theme, IOnDateSetListener callBack, int year, int monthOfYear, int dayOfMonth)
            : base(context)
        {
            Build(year, monthOfYear, dayOfMonth, () => callBack?.OnDateSet(picker, picker.Year, picker.Month, picker.DayOfMonth));
        }

        private void Build(int year, int month, int day, Action set)
        {
            picker = new DatePicker(Context);
            picker.Init(year, month, day, this);
            SetContentView(picker);
            AddButton(-2, "Cancel", null);
            AddButton(-1, "Set", set);
        }

        /// <summary>Called when the picker's date changes (month 0-based).</summary>
        public virtual void OnDateChanged(DatePicker view, int year, int month, int dayOfMonth) { }

        public void UpdateDate(int year, int monthOfYear, int dayOfMonth) => picker.UpdateDate(year, monthOfYear, dayOfMonth);

        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth);
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public int Year { get; }
            /// <summary>0-based month.</summary>
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
        }
    }

    /// <summary>A dialog holding a TimePicker; "Set" reports the time.</summary>
    public class TimePickerDialog : AlertDialog
    {
        /// <summary>
        /// is24HourView is ignored, whereas Android uses it to choose between a 24-hour picker and
        /// one with AM and PM.
        /// </summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView)
            : base(context)
        {
            var picker = new TimePicker(context);
            picker.Hour = hourOfDay;
            picker.Minute = minute;
            SetContentView(picker);
            AddButton(-2, "Cancel", null);
            AddButton(-1, "Set", () => callBack?.Invoke(this, new TimeSetEventArgs(picker.Hour, picker.Minute)));
        }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }
}
