// Stand-in for Android's Android.Widget views: texts, buttons, toggles, images, layouts, pickers, seek bar and toast.
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>Shows a text; setting Text raises TextChanged.</summary>
    public class TextView : View
    {
        private string text = "";

        public TextView(Context context) : base(context) { }

        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(text));
            }
        }

        public string Hint { get; set; }
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        public ITransformationMethod TransformationMethod { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>
        /// The buffer type is ignored here, unlike Android, which uses it to choose the kind of
        /// text buffer the view keeps.
        /// </summary>
        public void SetText(string text, BufferType type) => Text = text;
        /// <summary>
        /// Colour, size, single-line, line count, width, height and compound drawables are all
        /// ignored in this stub, unlike Android, where each of these setters changes how the text
        /// is drawn or measured.
        /// </summary>
        public void SetTextColor(Color color) { }
        public void SetTextSize(ComplexUnitType unit, float size) { }
        public void SetSingleLine(bool singleLine) { }
        public void SetLines(int lines) { }
        public void SetWidth(int pixels) { }
        public void SetHeight(int pixels) { }
        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) { }

        internal bool IsPassword => TransformationMethod is PasswordTransformationMethod || (InputType & InputTypes.TextVariationPassword) != 0;

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { MakeClickable(); Focusable = true; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { MakeClickable(); }
    }

    /// <summary>A two-state button; a tap toggles Checked, and a change of Checked raises CheckedChange.</summary>
    public class CompoundButton : Button
    {
        private bool isChecked;

        public CompoundButton(Context context) : base(context) { }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal override void PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        /// <summary>
        /// The resource id is ignored in this stub, unlike Android, which loads that image and
        /// shows it.
        /// </summary>
        public void SetImageResource(int resId) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    /// <summary>Stacks its children in a row (the default) or a column.</summary>
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        /// <summary>
        /// The attribute set is ignored in this stub, unlike Android, which reads layout attributes
        /// such as orientation from it.
        /// </summary>
        public LinearLayout(Context context, IAttributeSet attrs) : base(context) { }

        public Orientation Orientation { get; set; }

        internal override ViewGroup.LayoutParams NewLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }

            public float Weight { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        /// <summary>The subject of a rule that takes no anchor view.</summary>
        public const int True = -1;

        public RelativeLayout(Context context) : base(context) { }

        internal override ViewGroup.LayoutParams NewLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            /// <summary>
            /// Both AddRule overloads record nothing in this stub, unlike Android, which stores the
            /// rule and its anchor for the layout pass to position the child.
            /// </summary>
            public void AddRule(LayoutRules verb) { }
            public void AddRule(LayoutRules verb, int anchor) { }
        }
    }

    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11,
        AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15,
    }

    /// <summary>Holds a date (month 0-based); a change by the user or UpdateDate tells the listener.</summary>
    public class DatePicker : FrameLayout
    {
        private DateTime date = DateTime.Today;
        private IOnDateChangedListener listener;

        public DatePicker(Context context) : base(context) { }
        protected DatePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// The attribute set and style are ignored in this stub's constructors, unlike Android,
        /// which reads picker settings from them.
        /// </summary>
        public DatePicker(Context context, IAttributeSet attrs) : base(context) { }
        public DatePicker(Context context, IAttributeSet attrs, int defStyle) : base(context) { }

        public int Year => date.Year;
        public int Month => date.Month - 1;
        public int DayOfMonth => date.Day;

        /// <summary>Sets the date without telling anyone, and registers the listener.</summary>
        public virtual void Init(int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener onDateChangedListener)
        {
            date = new DateTime(year, monthOfYear + 1, dayOfMonth);
            listener = onDateChangedListener;
        }

        /// <summary>Changes the date; a new date is reported to the listener.</summary>
        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            var d = new DateTime(year, month + 1, dayOfMonth);
            if (d == date) return;
            date = d;
            listener?.OnDateChanged(this, year, month, dayOfMonth);
        }

        public interface IOnDateChangedListener
        {
            void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth);
        }
    }

    /// <summary>Holds a time, starting at the current time; a change of hour or minute raises TimeChanged.</summary>
    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }

        public Java.Lang.Integer CurrentHour
        {
            get => new Java.Lang.Integer(Hour);
            set => SetTime(value.IntValue(), Minute);
        }

        public Java.Lang.Integer CurrentMinute
        {
            get => new Java.Lang.Integer(Minute);
            set => SetTime(Hour, value.IntValue());
        }

        /// <summary>
        /// The flag is ignored in this stub, unlike Android, which switches the picker between
        /// 24-hour and AM/PM display.
        /// </summary>
        public void SetIs24HourView(Java.Lang.Boolean is24HourView) { }

        public event EventHandler<TimeChangedEventArgs> TimeChanged;

        internal int Hour = DateTime.Now.Hour;
        internal int Minute = DateTime.Now.Minute;

        internal void SetTime(int hour, int minute)
        {
            if (hour == Hour && minute == Minute) return;
            Hour = hour;
            Minute = minute;
            TimeChanged?.Invoke(this, new TimeChangedEventArgs(hour, minute));
        }

        public class TimeChangedEventArgs : EventArgs
        {
            public TimeChangedEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    /// <summary>A bar with a position 0..Max.</summary>
    public class ProgressBar : View
    {
        internal int RawProgress;
        internal int RawMax = 100;

        public ProgressBar(Context context) : base(context) { }
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>Clamped to 0..Max.</summary>
        public virtual int Progress
        {
            get => RawProgress;
            set => RawProgress = Math.Clamp(value, 0, RawMax);
        }

        public virtual int Max
        {
            get => RawMax;
            set
            {
                RawMax = Math.Max(0, value);
                RawProgress = Math.Min(RawProgress, RawMax);
            }
        }
    }

    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context) { MakeClickable(); }
        protected SeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// The attribute set and style are ignored in this stub, unlike Android, which reads bar
        /// settings such as max and progress from them.
        /// </summary>
        public SeekBar(Context context, IAttributeSet attrs) : this(context) { }
        public SeekBar(Context context, IAttributeSet attrs, int defStyle) : this(context) { }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>A short message; the host records it for the screen.</summary>
    public class Toast : Java.Lang.Object
    {
        private string text;

        /// <summary>
        /// The context and duration are ignored in this stub, unlike Android, where the duration
        /// sets how long the message stays on screen.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        /// <summary>
        /// Nothing is drawn in this stub, unlike Android, which puts the message on screen; the
        /// text is only handed to AndroidHost.Current.
        /// </summary>
        public void Show() => AndroidHost.Current.AddToast(text);
    }
}
