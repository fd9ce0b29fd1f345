/*
 * Shows a one-value settings editor. OnCreate takes its parameters from a static holder and builds
 * one input widget chosen by SettingType inside a RelativeLayout. It also adds Done and Cancel
 * buttons to the bottom bar. Each Create method adds its widget and stores it in SettingComp,
 * which DoneClick and the background tap handler later use. Done sends the tag and a two-string
 * list to the caller's OnCompleted callback and closes the screen, while Cancel only closes it.
 * For days of the week, OnSelect keeps the two fields setting_temp and value_temp in step as rows
 * are toggled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.OS;
using Android.Provider;
using Android.Graphics;
using Android.Text.Method;
using Android.Util;
using Android.Locations;
using Android.Content.PM;
using Android.Text;
using Android.Text.Format;

namespace VelreVo
{
    /// <summary>
    /// AdjustResize makes the window shrink when the soft keyboard opens, so the layout and bottom
    /// bar stay above the keyboard instead of behind it.
    /// </summary>
    [Activity(Label = "SettingHelper", WindowSoftInputMode = SoftInput.AdjustResize,  ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class TTSettingHelperScreen : TTActivity
    {
        /// <summary>
        /// The one input widget built for the current type; it is read in DoneClick and by the
        /// background tap handler, so one of the Create methods must have set it.
        /// </summary>
        private ITTComponent SettingComp;

        /// <summary>
        /// Called once, from DoneClick, with Tag and the result list; Cancel never calls it.
        /// </summary>
        private OnCompleted OnCompleted;
        private SettingType Type;
        private String Tag;
        /// <summary>
        /// The starting value as text. Its format depends on Type: a DateTime.Parse string for
        /// Date, Time and ZeroTime, an integer for the slider, and a seven-character '0'/'1' string
        /// for DaysOfWeek. Those types call CompareTo or ToCharArray on it, so it must not be null
        /// for them.
        /// </summary>
        private String PreText;


        /// <summary>
        /// Set only for DaysOfWeek; OnSelect reads its adapter.
        /// </summary>
        private TTListView day_list;

        /// <summary>
        /// DateTime.MinValue means "not set": for MinDate the picker falls back to 2010-01-01, and
        /// for MaxDate there is no upper bound.
        /// </summary>
        private DateTime MinDate;
        private DateTime MaxDate;

        /// <summary>
        /// One character per weekday, at index 6 minus the row, so Sunday (row 6) is first and
        /// Monday (row 0) is last. With Monday and Friday selected it reads "0010001".
        /// </summary>
        private String setting_temp = "0000000";
        /// <summary>
        /// Indexed by row, Monday = 0; each slot holds that day's short tag while the day is
        /// selected, and null otherwise.
        /// </summary>
        private String[] value_temp = new String[7];

        private RelativeLayout rel_layout;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            rel_layout = new RelativeLayout(this);
            rel_layout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);

            // The parameters come from a shared static slot, which is cleared at once so a later
            // screen can't pick up stale settings. Recreating this activity would find the slot
            // null, so a rotation (orientation and screen size) does not recreate it.
            TTSettingHelperParameters settingData = (TTSettingHelperParameters)TTActivityParameterHolder.Parameter;
            TTActivityParameterHolder.Parameter = null;
            this.OnCompleted = settingData.onComplete;
            this.Tag = settingData.Tag;
            this.Type = settingData.settingType;
            this.PreText = settingData.PreText;
            this.MinDate = settingData.MinDate;
            this.MaxDate = settingData.MaxDate;

            rel_layout.SetBackgroundColor(TTStorageHelper.TTDefaultBackgroundColor);

            // At most one branch matches; the matching Create method adds its widget to rel_layout
            // and sets SettingComp.
            if (Type == SettingType.Time)
                CreateTimeInput();
            if (Type == SettingType.Text)
                CreateTextInput();
            if (Type == SettingType.BigText)
                CreateBigTextInput();
            if (Type == SettingType.SecureText)
                CreateSecureTextInput();
            if (Type == SettingType.ShortLongSlider)
                CreateShortLongSlider();
            if (Type == SettingType.ZeroTime)
                CreateZeroTimeInput();
            if (Type == SettingType.Date)
                CreateDateInput();
            if (Type == SettingType.NumeralText)
                CreateNumeralTextInput();
            if (Type == SettingType.DaysOfWeek)
            {
                CreateDaysOfWeekInput();
                // Replaces the default background set above, so this branch must come after that
                // call.
                rel_layout.SetBackgroundColor(Color.White);
            }

            // A tap on the empty background drops focus and hides the keyboard. The text Create
            // methods have already attached their own handler, which runs as well.
            rel_layout.Click += (sender, e) => {
                SettingComp.ClearFocus();
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(SettingComp.ApplicationWindowToken, HideSoftInputFlags.NotAlways);
            };
            SetContentView(rel_layout);

            // Done goes through DoneClick, which reports the value; Cancel only finishes, so the
            // caller's callback is never invoked.
            TTBarButton btn_done = new TTBarButton(this, TTLocaleHelper.getLocaleBase("done_Label"), (object sender, EventArgs e) => DoneClick());
            TTBarButton btn_cancel = new TTBarButton(this, TTLocaleHelper.getLocaleBase("cancel_Label"), (object sender, EventArgs e) => Finish());

            this.AddButtonToBottomBar(btn_done);
            this.AddButtonToBottomBar(btn_cancel);
            this.SetBottomBarVisible(true);

            SetTitle(settingData.Title);
        }

        private void DoneClick()
        {
            // Focus is dropped before the value is read, so the widget is read after editing has
            // ended.
            SettingComp.ClearFocus();

            List<String> valueList;
            // Days are joined in row order from value_temp, skipping nulls. For example, Monday
            // and Wednesday with tags "Mon" and "Wed" give "Mon,Wed", and the list becomes
            // {"1010000"... no: {setting_temp, "Mon,Wed"}, with setting_temp "0000101".
            if (Type == SettingType.DaysOfWeek)
            {
                StringBuilder sb = new StringBuilder();
                foreach (String s in value_temp)
                {
                    if (s != null)
                    {
                        sb.Append(s + ",");
                    }
                }
                String value = sb.ToString();
                // With no day selected the string is empty and LastIndexOf would return -1, which
                // Remove rejects; the guard leaves it "", giving {"0000000", ""}.
                if (!String.IsNullOrEmpty(value))
                    value = value.Remove(value.LastIndexOf(','), 1);

                valueList = new List<string> {setting_temp, value};
            }
            else
            {
                Object value = SettingComp.GetInputData();
                // The same string is sent twice so the callback always receives a two-item list,
                // whatever the type.
                valueList = new List<string> {value.ToString(), value.ToString()};
            }

            OnCompleted(Tag, valueList);
            Finish();
        }

        /// <summary>
        /// Uses the parsed PreText, or the current time when PreText is empty; only its hour and
        /// minute are used. Text that DateTime.Parse can't read throws here.
        /// </summary>
        private void CreateTimeInput()
        {
            DateTime PreTime;
            if (PreText.CompareTo("") != 0)
                PreTime = DateTime.Parse(PreText);
            else
                PreTime = System.DateTime.Now;

            TTTimePicker timePicker = new TTTimePicker(this);
            timePicker.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
            // Follows the device's 12/24-hour setting, unlike the zero-time picker, which is
            // always 24-hour.
            timePicker.SetIs24HourView((Java.Lang.Boolean)DateFormat.Is24HourFormat(this));
            timePicker.CurrentHour = (Java.Lang.Integer)PreTime.Hour;
            timePicker.CurrentMinute = (Java.Lang.Integer)PreTime.Minute;

            rel_layout.AddView(timePicker);
            this.SettingComp = timePicker;
        }

        private void CreateDateInput()
        {
            DateTime PreDate;
            if (PreText.CompareTo("") != 0)
                PreDate = DateTime.Parse(PreText);
            else
                PreDate = System.DateTime.Now;
            TTDatePicker datePicker = new TTDatePicker(this);
            // The fixed Id lets the date label below be placed under the picker with a Below rule.
            datePicker.Id = 9120;
            datePicker.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);

            // TTDatePicker.Init takes the 1-based PreDate.Month and hands the picker the 0-based
            // month; with no listener the picker reports to itself, which raises DateChanged below.
            datePicker.Init(PreDate.Year, PreDate.Month, PreDate.Day, null);
            TextView dateTextView = new TextView(this);
            RelativeLayout.LayoutParams dateTextViewParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            dateTextViewParams.AddRule(LayoutRules.Below, datePicker.Id);
            dateTextViewParams.AddRule(LayoutRules.CenterHorizontal);
            dateTextView.LayoutParameters = dateTextViewParams;
            dateTextView.SetTextSize(ComplexUnitType.Sp, 18);

            // The picker reports a 0-based month, so one is added. A date outside MinDate and
            // MaxDate throws and is caught at once by the empty catch, which just leaves the label
            // unchanged. For example, with MinDate 2020-03-10, choosing 2020-03-09 keeps the
            // previous label. An impossible day that makes the DateTime constructor throw ends the
            // same way.
            datePicker.DateChanged += delegate(DatePicker view, int year, int month, int day)
            {
                try
                {
                    DateTime temp = new DateTime(year, month + 1, day);
                    if (temp < MinDate || (MaxDate != DateTime.MinValue && temp > MaxDate))
                    {
                        throw new ArgumentOutOfRangeException("Exceeded date limit");
                    }
                    else
                    {
                        dateTextView.Text = TTDateHelper.GetLongDayNameFromDayofWeek(temp.DayOfWeek) + " " + temp.ToShortDateString();
                    }
                }
                catch (ArgumentOutOfRangeException)
                {

                }
            };

            // The picker's lower limit is MinDate, or 2010-01-01 when MinDate is unset; the upper
            // limit is set only when MaxDate was given.
            datePicker.MinDate = MinDate != DateTime.MinValue ? MinDate : new DateTime(2010, 1, 1);
            if (MaxDate != DateTime.MinValue)
                datePicker.MaxDate = MaxDate;

            // Sets the first label from PreDate, in the same "day name + short date" form the
            // handler uses.
            dateTextView.Text = TTDateHelper.GetLongDayNameFromDayofWeek(PreDate.DayOfWeek) + " " + PreDate.ToShortDateString();

            rel_layout.AddView(datePicker);
            rel_layout.AddView(dateTextView);

            this.SettingComp = datePicker;
        }

        /// <summary>
        /// When PreText is empty it starts at 0:00 rather than the current time, and the view is
        /// always 24-hour.
        /// </summary>
        private void CreateZeroTimeInput()
        {
            DateTime PreTime;
            if (PreText.CompareTo("") != 0)
                PreTime = DateTime.Parse(PreText);
            else
                PreTime = DateTime.Parse("0:00");

            TTZeroTimePicker timePicker = new TTZeroTimePicker(this);
            timePicker.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
            timePicker.SetIs24HourView(Java.Lang.Boolean.True);
            timePicker.CurrentHour = (Java.Lang.Integer)PreTime.Hour;
            timePicker.CurrentMinute = (Java.Lang.Integer)PreTime.Minute;

            rel_layout.AddView(timePicker);
            this.SettingComp = timePicker;
        }

        /// <summary>
        /// A single-line text field. Its own background handler hides the keyboard using this
        /// field's window token.
        /// </summary>
        private void CreateTextInput()
        {
            TTEditText _text = new TTEditText(this);
            _text.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
            _text.Text = PreText;
            _text.SetSingleLine(true);

            rel_layout.Click += (sender, e) =>
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(_text.ApplicationWindowToken, HideSoftInputFlags.NotAlways);
            };

            rel_layout.AddView(_text);

            this.SettingComp = _text;
        }

        private void CreateSecureTextInput()
        {
            // Built like the plain text input, with the masking and no-suggestion settings added
            // below.
            TTEditText _secText = new TTEditText(this);
            _secText.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
            _secText.Text = PreText;
            _secText.SetSingleLine(true);
            // A text field with keyboard suggestions turned off, so the typed secret isn't offered
            // or learned as a suggestion; the transformation below masks the characters.
            _secText.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagNoSuggestions;
            _secText.TransformationMethod = new Android.Text.Method.PasswordTransformationMethod();
           

            rel_layout.Click += (sender, e) =>
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(_secText.ApplicationWindowToken, HideSoftInputFlags.NotAlways);
            };

            rel_layout.AddView(_secText);

            this.SettingComp = _secText;
        }

        /// <summary>
        /// The starting value comes from PreText, which Int32.Parse reads; text that isn't an
        /// integer throws.
        /// </summary>
        private void CreateShortLongSlider()
        {
            // Defaults to 30 when PreText is null or empty (a cleared timeout).
            int prog = 30;

            if (!String.IsNullOrEmpty(PreText))
            {
                prog = Int32.Parse(PreText);
            }

            RelativeLayout barLayout = new RelativeLayout(this);
            barLayout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);

            TextView shLabel = new TextView(this);
            RelativeLayout.LayoutParams shLabelParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.FillParent);
            shLabelParams.AddRule(LayoutRules.AlignParentLeft);
            shLabel.LayoutParameters = shLabelParams;
            shLabel.Text = TTLocaleHelper.getLocaleBase("short_Label");
            shLabel.SetTextSize(ComplexUnitType.Sp, 12);
            // The fixed Ids 4950 and 4951 let the slider's RightOf and LeftOf rules stretch it
            // between the two labels.
            shLabel.Id = 4950;

            barLayout.AddView(shLabel);

            TextView lgLabel = new TextView(this);
            RelativeLayout.LayoutParams lgLabelParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.FillParent);
            lgLabelParams.AddRule(LayoutRules.AlignParentRight);
            lgLabel.LayoutParameters = lgLabelParams;
            lgLabel.Text = TTLocaleHelper.getLocaleBase("long_Label");
            lgLabel.SetTextSize(ComplexUnitType.Sp, 12);
            lgLabel.Id = 4951;

            barLayout.AddView(lgLabel);

            TTSeekBar slider = new TTSeekBar(this);
            RelativeLayout.LayoutParams shLgSliderParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
            shLgSliderParams.AddRule(LayoutRules.LeftOf, lgLabel.Id);
            shLgSliderParams.AddRule(LayoutRules.RightOf, shLabel.Id);
            slider.LayoutParameters = shLgSliderParams;


            // Range is 10 to 110. Min is set before Max, which the bar stores less Min, and
            // Progress is set to 0 before prog, presumably so the bar is redrawn even when prog
            // matches a value it already holds.
            slider.Min = 10;
            slider.Max = 110;
            slider.Progress = 0;
            slider.Progress = prog;

            barLayout.AddView(slider);

            rel_layout.AddView(barLayout);

            this.SettingComp = slider;

        }

        /// <summary>
        /// A six-line field with text anchored at the top; unlike the other text inputs it is not
        /// single-line, so line breaks can be entered.
        /// </summary>
        private void CreateBigTextInput()
        {
            TTEditText _text = new TTEditText(this);
            _text.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
            _text.Text = PreText;
            _text.SetLines(6);
            _text.Gravity = GravityFlags.Top;

            rel_layout.Click += (sender, e) =>
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(_text.ApplicationWindowToken, HideSoftInputFlags.NotAlways);
            };

            rel_layout.AddView(_text);


            this.SettingComp = _text;
        }

        private void CreateNumeralTextInput()
        {
            TTEditText _text = new TTEditText(this);
            _text.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
            _text.Text = PreText;
            // ClassNumber brings up a numeric keyboard; the value still reaches the callback as a
            // string.
            _text.InputType = Android.Text.InputTypes.ClassNumber;
            _text.SetSingleLine(true);

            rel_layout.Click += (sender, e) =>
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(_text.ApplicationWindowToken, HideSoftInputFlags.NotAlways);
            };

            rel_layout.AddView(_text);

            this.SettingComp = _text;
        }

        /// <summary>
        /// Builds a seven-row list, with rows 0 to 6 running Monday to Sunday. Each row carries its
        /// short day name as Tag and uses OnSelect as its click handler. The rows chosen at the
        /// start are marked by calling OnSelect.
        /// </summary>
        private void CreateDaysOfWeekInput()
        {
            day_list = new TTListView(this);
            day_list.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);

            List<TTAdapterData> data = new List<TTAdapterData> { 
                new TTAdapterData { Label = TTLocaleHelper.getLocaleBase("monday"), Section = 0, Row = 0, Tag = TTLocaleHelper.getLocaleBase("monday_short"), Clicked = OnSelect},
                new TTAdapterData { Label = TTLocaleHelper.getLocaleBase("tuesday"), Section = 0, Row = 1, Tag = TTLocaleHelper.getLocaleBase("tuesday_short"), Clicked = OnSelect},  
                new TTAdapterData { Label = TTLocaleHelper.getLocaleBase("wednesday"), Section = 0, Row = 2, Tag = TTLocaleHelper.getLocaleBase("wednesday_short"), Clicked = OnSelect},
                new TTAdapterData { Label = TTLocaleHelper.getLocaleBase("thursday"), Section = 0, Row = 3, Tag = TTLocaleHelper.getLocaleBase("thursday_short"), Clicked = OnSelect}, 
                new TTAdapterData { Label = TTLocaleHelper.getLocaleBase("friday"), Section = 0, Row = 4, Tag = TTLocaleHelper.getLocaleBase("friday_short"), Clicked = OnSelect},
                new TTAdapterData { Label = TTLocaleHelper.getLocaleBase("saturday"), Section = 0, Row = 5, Tag = TTLocaleHelper.getLocaleBase("saturday_short"), Clicked = OnSelect},
                new TTAdapterData { Label = TTLocaleHelper.getLocaleBase("sunday"), Section = 0, Row = 6, Tag = TTLocaleHelper.getLocaleBase("sunday_short"), Clicked = OnSelect}
        };


            TTListAdapter defaultAdapter = new TTListAdapter(this, data, Resource.Layout.multi_list_item, null);
            day_list.Adapter = defaultAdapter;

            day_list.SetDelegate(defaultAdapter.GetDelegate());

            // Empty PreText preselects the first five rows, Monday to Friday. OnSelect toggles, so
            // this relies on the rows starting unselected.
            if (PreText.CompareTo("") == 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    OnSelect(defaultAdapter.GetAdapterItems()[i], null);
                }
            }
            else
            {
                // Reversing makes index i match row i. For example, "0010001" becomes "1000100",
                // which selects rows 0 and 4, Monday and Friday. Only '1' selects a day, and
                // PreText needs at least seven characters or the loop throws.
                char[] temp = PreText.ToCharArray();
                Array.Reverse(temp);
                for (int i = 0; i < 7; i++)
                {
                    if (temp[i] == '1')
                        OnSelect(defaultAdapter.GetAdapterItems()[i], null);
                }
            }

            rel_layout.AddView(day_list);

            this.SettingComp = day_list;
        }

        /// <summary>
        /// Toggles one day. It is called by list clicks and by the preselection code with null
        /// event args, and sender must be a TTAdapterData. Both setting_temp and value_temp are
        /// updated together so DoneClick reads a matching pair.
        /// </summary>
        private void OnSelect(object sender, EventArgs e)
        {
            TTListAdapter adapter = (TTListAdapter)day_list.Adapter;
            TTAdapterData selData = (TTAdapterData)sender;
            if (!selData.Selected)
            {
                selData.Selected = true;
                StringBuilder temp = new StringBuilder(setting_temp);
                // Index 6 minus Row puts Monday in the last character; row 4 (Friday) sets index
                // 2.
                temp[6-selData.Row] = '1';
                setting_temp = temp.ToString();
                value_temp[selData.Row] = selData.Tag;

            }
            else
            {
                selData.Selected = false;
                StringBuilder temp = new StringBuilder(setting_temp);
                temp[6 - selData.Row] = '0';
                setting_temp = temp.ToString();
                value_temp[selData.Row] = null;
            }
            // Redraws the rows so the changed Selected state shows.
            adapter.NotifyDataSetChanged();
        }
    }

    /// <summary>
    /// Chooses which input OnCreate builds.
    /// </summary>
    public enum SettingType { Text, BigText, Switch, Date, Time, ZeroTime, SecureText, NumberSlider, NumeralText, DaysOfWeek, ShortLongSlider }
    public delegate void OnClick(object sender, EventArgs e);
    /// <summary>
    /// This screen passes a List&lt;string&gt; of two items as the value.
    /// </summary>
    public delegate void OnCompleted(String setting, Object value);

    /// <summary>
    /// Handlers for a list's item click and item long-click events.
    /// </summary>
    public interface ITTListDelegate
    {
        void OnItemClickM(object sender, AdapterView.ItemClickEventArgs args);
        void OnLongItemClickM(object sender, AdapterView.ItemLongClickEventArgs args);
    }

    /// <summary>
    /// An adapter that can also return its underlying item for a given position.
    /// </summary>
    public interface ITTAdapter : IAdapter
    {
        Object GetBaseItem(int position);
    }

    /// <summary>
    /// The contract each input widget here meets: DoneClick reads GetInputData, and the tap
    /// handlers use ClearFocus and ApplicationWindowToken to hide the keyboard.
    /// </summary>
    interface ITTComponent
    {
        Object GetInputData();
        void ClearFocus();
        Android.OS.IBinder ApplicationWindowToken { get; }
    }

    public enum ListType
    {
        /// <summary>
        /// Explicit numbers keep each member's value fixed, even if the members are reordered.
        /// </summary>
        Activity = 1, Project = 2, Customer = 3, Leave = 4, LeaveMethod = 5
    }
}
