// Stand-in host side (what the Android system itself does): the touch screen and keys - renders the front screen as text and turns taps, typing and keys into view events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Gestures;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public sealed partial class AndroidHost
    {
        #region screen

        /// <summary>
        /// The front screen as text: "=== ActivityClass ===", its visible views in tree order, the open
        /// dialogs, the open options menu, then toasts and crashes raised since the last call.
        /// </summary>
        public string Screen() => Call(Render);

        private string Render()
        {
            var sb = new StringBuilder();
            switch (Front)
            {
                case null:
                    sb.AppendLine("=== home screen (the app is not running) ===");
                    break;
                case Intent intent:
                    sb.AppendLine("=== other app: " + intent.Action + " ===");
                    if (intent.Data != null) sb.AppendLine("data: " + intent.Data);
                    if (intent.Type != null) sb.AppendLine("type: " + intent.Type);
                    foreach (var e in intent.ExtraValues) sb.AppendLine(e.Key + ": " + e.Value);
                    break;
                case Activity activity:
                    sb.AppendLine("=== " + activity.GetType().Name + " ===");
                    foreach (var line in new Layer(this, activity.Decor).Lines) sb.AppendLine(line);
                    foreach (var d in VisibleDialogs())
                    {
                        sb.AppendLine(d.Title == null ? "--- dialog ---" : "--- dialog: " + d.Title + " ---");
                        if (d is AlertDialog a && a.Message != null) sb.AppendLine(a.Message);
                        if (d is ProgressDialog) sb.AppendLine("(busy)");
                        foreach (var line in new Layer(this, d.Content).Lines) sb.AppendLine(line);
                        if (d.Buttons.Count > 0) sb.AppendLine(string.Join(" ", d.Buttons.Select(b => "[" + b.Text + "]")));
                    }
                    if (menu != null)
                    {
                        sb.AppendLine("--- menu ---");
                        foreach (var item in menu.Items) sb.AppendLine("* " + item.Title);
                    }
                    break;
            }
            lock (gate)
            {
                foreach (var n in news) sb.AppendLine(n);
                news.Clear();
            }
            return sb.ToString();
        }

        /// <summary>A clickable thing on screen, a field with its name, found while rendering a view tree.</summary>
        private sealed class Target
        {
            public string Text;
            public View View;
            public ListView List;
            public int Position = -1;
            public Action Click;
        }

        /// <summary>
        /// Walks one view tree (the activity's or a dialog's) the way it is printed, collecting the
        /// lines, the texts that can be tapped, the named fields and the lists.
        /// </summary>
        private sealed class Layer
        {
            private readonly AndroidHost host;
            private readonly Dictionary<string, int> counters = new Dictionary<string, int>();
            public readonly List<string> Lines = new List<string>();
            public readonly List<Target> Targets = new List<Target>();
            public readonly List<Target> Fields = new List<Target>();
            public readonly List<ListView> Lists = new List<ListView>();

            public Layer(AndroidHost host, View root)
            {
                this.host = host;
                if (root != null) Visit(root);
            }

            private void Visit(View v)
            {
                if (v.Visibility != ViewStates.Visible) return;
                switch (v)
                {
                    case ListView list:
                        VisitList(list);
                        break;
                    case DatePicker _:
                    case TimePicker _:
                        Field(v, Name(v, null), null, -1);
                        break;
                    case ViewGroup group:
                        var buttons = new List<string>();
                        bool row = group is LinearLayout l && l.Orientation == Orientation.Horizontal;
                        foreach (var child in group.Children.ToList())
                        {
                            if (row && child is Button b && !(b is CompoundButton) && b.Visibility == ViewStates.Visible)
                            {
                                buttons.Add(Part(b));
                                Targets.Add(new Target { Text = b.Text, View = b });
                                continue;
                            }
                            Flush(buttons);
                            Visit(child);
                        }
                        Flush(buttons);
                        break;
                    case CompoundButton _:
                    case EditText _:
                    case ProgressBar _:
                        Field(v, Name(v, null), null, -1);
                        break;
                    case TextView t when t.Text.Length > 0:
                        Lines.Add(t is Button ? Part(t) : t.Text);
                        Targets.Add(new Target { Text = t.Text, View = t });
                        break;
                }
            }

            private void Flush(List<string> buttons)
            {
                if (buttons.Count > 0) Lines.Add(string.Join(" ", buttons));
                buttons.Clear();
            }

            /// <summary>Prints a named field: "edit NAME: \"text\"", "[x] NAME", "NAME: [ON]", "date NAME: ...", ...</summary>
            private void Field(View v, string name, ListView list, int position)
            {
                var t = new Target { Text = name, View = v, List = list, Position = position };
                Fields.Add(t);
                if (list != null) return;
                switch (v)
                {
                    case CheckBox c: Lines.Add(Part(c) + " " + name); Targets.Add(t); break;
                    case CompoundButton c: Lines.Add(name + ": " + Part(c)); Targets.Add(t); break;
                    case EditText e: Lines.Add("edit " + name + ": " + Part(e) + (e.Text.Length == 0 && !string.IsNullOrEmpty(e.Hint) && e.Hint != name ? " (" + e.Hint + ")" : "")); break;
                    case DatePicker _: Lines.Add("date " + name + ": " + Part(v)); break;
                    case TimePicker _: Lines.Add("time " + name + ": " + Part(v)); break;
                    case ProgressBar p: Lines.Add("seek " + name + ": " + p.RawProgress + " (0.." + p.RawMax + ")"); break;
                }
            }

            /// <summary>One row per position: "  N. part | part", a disabled row as "  N. -- text --".</summary>
            private void VisitList(ListView list)
            {
                list.Layout(host.Crash);
                Lists.Add(list);
                var adapter = list.Current;
                for (int i = 0; i < list.Rows.Count; i++)
                {
                    var rowView = list.Rows[i];
                    if (rowView == null) { Lines.Add("  " + i + ". !! (no view)"); continue; }
                    var views = Flatten(rowView).ToList();
                    string label = views.OfType<TextView>().FirstOrDefault(t => Plain(t) && t.Text.Length > 0)?.Text;
                    var parts = new List<string>();
                    foreach (var v in views)
                    {
                        string part = Part(v);
                        if (part == null) continue;
                        parts.Add(part);
                        if (v is TextView t && !(v is EditText) && t.Text.Length > 0)
                            Targets.Add(new Target { Text = t.Text, View = v, List = list, Position = i });
                        if (!Plain(v)) Field(v, label ?? Name(v, null), list, i);
                    }
                    bool enabled = true;
                    try { enabled = adapter.IsEnabled(i); } catch (Exception e) { host.Crash(e); }
                    if (enabled && rowView.Background is Android.Graphics.Color bg && bg.A == 255) parts.Add("bg " + bg.R + "," + bg.G + "," + bg.B);
                    string text = string.Join(" | ", parts);
                    if (!enabled && text.Length == 0) continue;
                    Lines.Add("  " + i + ". " + (enabled ? (text.Length > 0 ? text : "(empty)") : "-- " + text + " --"));
                    Targets.Add(new Target { Text = text, View = rowView, List = list, Position = i });
                }
            }

            private static bool Plain(View v) => v is TextView && !(v is Button) && !(v is EditText);

            private static IEnumerable<View> Flatten(View v)
            {
                if (v.Visibility != ViewStates.Visible) yield break;
                yield return v;
                if (v is ViewGroup g && !(v is AdapterView))
                    foreach (var c in g.Children.ToList())
                        foreach (var d in Flatten(c)) yield return d;
            }

            /// <summary>How a view shows inside a line; null for views that show nothing.</summary>
            private static string Part(View v)
            {
                switch (v)
                {
                    case CheckBox c: return (c.Checked ? "[x]" : "[ ]") + (c.Text.Length > 0 ? " " + c.Text : "");
                    case CompoundButton c: return c.Checked ? "[ON]" : "[OFF]";
                    case EditText e: return "\"" + (e.IsPassword ? new string('*', e.Text.Length) : e.Text) + "\"";
                    case Button b: return "[" + b.Text + (b.Enabled ? "" : " (disabled)") + "]";
                    case TextView t: return t.Text.Length > 0 ? t.Text.Replace("\n", " / ") : null;
                    case DatePicker d: return new DateTime(d.Year, d.Month + 1, d.DayOfMonth).ToString("yyyy-MM-dd");
                    case TimePicker t: return t.Hour.ToString("00") + ":" + t.Minute.ToString("00");
                    case ProgressBar p: return p.RawProgress + "/" + p.RawMax;
                    default: return null;
                }
            }

            /// <summary>A field's name: its id name, else its own text or hint, else kind + number (edit1, date1 ...).</summary>
            private string Name(View v, string rowLabel)
            {
                var id = host.Resources.IdName(v.Id);
                if (rowLabel != null) return rowLabel;
                if (id != null) return id;
                if (v is CompoundButton c && c.Text.Length > 0) return c.Text;
                if (v is TextView t && !string.IsNullOrEmpty(t.Hint)) return t.Hint;
                string kind = v is EditText ? "edit" : v is CheckBox ? "check" : v is CompoundButton ? "toggle" : v is DatePicker ? "date" : v is TimePicker ? "time" : "seek";
                counters[kind] = counters.TryGetValue(kind, out int n) ? n + 1 : 1;
                return kind + counters[kind];
            }
        }

        #endregion

        #region input

        /// <summary>Taps the dialog button, menu item, view or list row showing TEXT (exact match first, then containing it).</summary>
        public void Tap(string text) => Act(() =>
        {
            var t = Find(text, true);
            if (t.Click != null) { t.Click(); return; }
            var clickable = Up(t.View, t.List).FirstOrDefault(v => v.Clickable);
            if (clickable != null) Click(clickable, text);
            else if (t.List != null) ItemClick(t.List, t.Position, false);
            else throw new HostCommandException("\"" + text + "\" is not clickable");
        });

        /// <summary>Long-taps the list row showing TEXT.</summary>
        public void Hold(string text) => Act(() =>
        {
            var t = Find(text, false);
            if (t.List == null) throw new HostCommandException("\"" + text + "\" is not in a list (only list rows take a long tap)");
            ItemClick(t.List, t.Position, true);
        });

        /// <summary>Taps row POSITION of the list in front (the dialog's list when a dialog is open).</summary>
        public void Item(int position) => Act(() => ItemClick(FrontList(), position, false));

        /// <summary>Long-taps row POSITION of the list in front.</summary>
        public void HoldItem(int position) => Act(() => ItemClick(FrontList(), position, true));

        /// <summary>Types TEXT into the edit field named FIELD (replacing its text), then presses Enter on it.</summary>
        public void Type(string field, string text) => Act(() =>
        {
            if (!(FindField(field).View is EditText e)) throw new HostCommandException("\"" + field + "\" is not an edit field");
            if (!e.Enabled) throw new HostCommandException("\"" + field + "\" is disabled");
            // The whole text is assigned at once rather than arriving key by key as it would from
            // an input method. Key listeners therefore see only the Enter down and up sent next.
            e.Text = text;
            e.DispatchKey(new KeyEvent(KeyEventActions.Down, Keycode.Enter));
            e.DispatchKey(new KeyEvent(KeyEventActions.Up, Keycode.Enter));
        });

        /// <summary>
        /// Sets the field named FIELD as a user would: date picker yyyy-MM-dd, time picker HH:mm, seek
        /// bar position, check box or toggle on/off (a check box that takes no taps is set by tapping its
        /// row), edit field text.
        /// </summary>
        public void Set(string field, string value) => Act(() =>
        {
            var t = FindField(field);
            if (!t.View.Enabled) throw new HostCommandException("\"" + field + "\" is disabled");
            var inv = CultureInfo.InvariantCulture;
            switch (t.View)
            {
                case DatePicker d when DateTime.TryParseExact(value, "yyyy-MM-dd", inv, DateTimeStyles.None, out var date):
                    d.UpdateDate(date.Year, date.Month - 1, date.Day);
                    break;
                case TimePicker p when DateTime.TryParseExact(value, new[] { "H:mm", "HH:mm" }, inv, DateTimeStyles.None, out var time):
                    p.SetTime(time.Hour, time.Minute);
                    break;
                case ProgressBar p when int.TryParse(value, out int n):
                    p.RawProgress = Math.Clamp(n, 0, p.RawMax);
                    break;
                case CompoundButton c when value == "on" || value == "off":
                    if (c.Checked == (value == "on")) break;
                    if (c.Clickable) Click(c, field);
                    else if (t.List != null) ItemClick(t.List, t.Position, false);
                    else throw new HostCommandException("\"" + field + "\" takes no taps");
                    break;
                case EditText e:
                    e.Text = value;
                    break;
                default:
                    throw new HostCommandException("cannot set \"" + field + "\" to \"" + value + "\"");
            }
        });

        /// <summary>Opens the options menu (OnPrepareOptionsMenu runs each time).</summary>
        public void OpenMenu() => Act(() =>
        {
            Screenable();
            if (!OpenOptionsMenu()) throw new HostCommandException("this screen has no options menu");
        }, false);

        /// <summary>Opens the options menu and chooses the item showing TEXT.</summary>
        public void SelectMenu(string text) => Act(() =>
        {
            Screenable();
            if (!OpenOptionsMenu()) throw new HostCommandException("this screen has no options menu");
            var item = menu.Items.FirstOrDefault(i => Same(i.Title, text)) ?? menu.Items.FirstOrDefault(i => Contains(i.Title, text))
                ?? throw new HostCommandException("the menu has no \"" + text + "\"");
            SelectMenuItem(item);
        }, false);

        /// <summary>The Back key: closes the menu, else cancels the top dialog, else leaves another app, else goes to the activity's OnKeyDown.</summary>
        public void Back() => Act(() =>
        {
            if (menu != null) { menu = null; return; }
            var dialog = VisibleDialogs().LastOrDefault();
            if (dialog != null)
            {
                // Android silently ignores Back while a dialog that cannot be cancelled is
                // showing; here the command fails with a HostCommandException instead.
                if (!dialog.Cancelable) throw new HostCommandException("the dialog cannot be cancelled");
                // Cancelling here is a plain Dismiss, so no separate cancel callback runs before
                // it as it would on Android.
                dialog.Dismiss();
                return;
            }
            switch (Front)
            {
                case null: throw new HostCommandException("the app is not running");
                case Intent _:
                    stack.RemoveAt(stack.Count - 1);
                    ResumeFront();
                    break;
                case Activity a:
                    // Only the key-down reaches the activity, whereas a key press on a device also
                    // delivers the matching key-up to OnKeyUp.
                    a.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
                    break;
            }
        });

        /// <summary>Draws a horizontal stroke across the gesture area (left: right to left).</summary>
        public void Swipe(bool left) => Act(() =>
        {
            var activity = Screenable();
            var overlay = Views(activity.Decor).OfType<GestureOverlayView>().FirstOrDefault()
                ?? throw new HostCommandException("this screen takes no gestures");
            var g = new Gesture();
            // The stroke is a fixed straight line of eleven points at y = 400, 40 apart. It runs
            // from x 40 to 440, or from 440 down to 40 when left is true, rather than being
            // sampled from real touch input.
            for (int i = 0; i <= 10; i++) g.Points.Add((left ? 440 - 40 * i : 40 + 40 * i, 400));
            overlay.Perform(g);
        });

        private void Act(Action action, bool closeMenu = true) => Call(() =>
        {
            try { action(); }
            catch (HostCommandException) { throw; }
            catch (Exception e) { Crash(e); }
            finally { if (closeMenu) menu = null; }
            return 0;
        });

        private Activity Screenable()
        {
            if (Front is Activity a) return a;
            throw new HostCommandException(Front == null ? "the app is not running" : "another app is in front (back returns to the app)");
        }

        /// <summary>What takes input: the top dialog alone when one is open (dialogs are modal), else the menu (if open) and the screen.</summary>
        private List<Layer> InputLayers(bool withMenu, out List<Target> menuTargets)
        {
            var activity = Screenable();
            menuTargets = new List<Target>();
            var dialog = VisibleDialogs().LastOrDefault();
            if (dialog != null)
            {
                var layer = new Layer(this, dialog.Content);
                layer.Targets.InsertRange(0, dialog.Buttons.Select(b => new Target { Text = b.Text, Click = b.Click }));
                return new List<Layer> { layer };
            }
            if (withMenu && menu != null)
                foreach (var item in menu.Items)
                    menuTargets.Add(new Target { Text = item.Title, Click = () => SelectMenuItem(item) });
            return new List<Layer> { new Layer(this, activity.Decor) };
        }

        private Target Find(string text, bool withMenu)
        {
            var layers = InputLayers(withMenu, out var menuTargets);
            var all = menuTargets.Concat(layers.SelectMany(l => l.Targets)).ToList();
            return all.FirstOrDefault(t => Same(t.Text, text)) ?? all.FirstOrDefault(t => Contains(t.Text, text))
                ?? throw new HostCommandException("nothing shows \"" + text + "\"" + (VisibleDialogs().Any() ? " in the open dialog" : ""));
        }

        private Target FindField(string name)
        {
            var fields = InputLayers(false, out _).SelectMany(l => l.Fields).ToList();
            return fields.FirstOrDefault(t => Same(t.Text, name)) ?? fields.FirstOrDefault(t => Contains(t.Text, name))
                ?? throw new HostCommandException("no field \"" + name + "\"");
        }

        private ListView FrontList() => InputLayers(false, out _).SelectMany(l => l.Lists).FirstOrDefault()
            ?? throw new HostCommandException("no list on the screen");

        private static void Click(View v, string what)
        {
            // A tap on a disabled view fails here with a HostCommandException; on a device the tap
            // is silently swallowed.
            if (!v.Enabled) throw new HostCommandException("\"" + what + "\" is disabled");
            v.PerformClick();
        }

        /// <summary>A row tap as ListView does it: only for an enabled list and an enabled row.</summary>
        private static void ItemClick(ListView list, int position, bool longClick)
        {
            list.Layout(e => throw e);
            var adapter = list.Current;
            if (adapter == null || position < 0 || position >= list.Rows.Count) throw new HostCommandException("the list has no row " + position);
            // Android silently ignores taps on a disabled list or a disabled row; here each case
            // is reported as a failed command.
            if (!list.Enabled) throw new HostCommandException("the list is disabled");
            if (!adapter.IsEnabled(position)) throw new HostCommandException("row " + position + " is not enabled");
            long id = adapter.GetItemId(position);
            if (longClick) list.RaiseItemLongClick(list.Rows[position], position, id);
            else list.RaiseItemClick(list.Rows[position], position, id);
        }

        /// <summary>The view and its ancestors, up to (not including) the list or the window.</summary>
        private static IEnumerable<View> Up(View v, ListView list)
        {
            for (; v != null && v != list; v = v.Parent as View) yield return v;
        }

        private static IEnumerable<View> Views(View v)
        {
            if (v.Visibility != ViewStates.Visible) yield break;
            yield return v;
            if (v is ViewGroup g)
                foreach (var c in g.Children.ToList())
                    foreach (var d in Views(c)) yield return d;
        }

        private static bool Same(string a, string b) => a != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        private static bool Contains(string a, string b) => a != null && b.Trim().Length > 0 && a.IndexOf(b.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;

        #endregion
    }
}
