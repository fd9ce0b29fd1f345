// Stand-in for Android's Android.Views (views, view groups, layout inflation, menus, keys), Android.Views.InputMethods and Android.Views.Animations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views.Animations;
using Android.Widget;

namespace Android.Views
{
    /// <summary>A node of the view tree: id, layout params, parent, click and key events.</summary>
    public class View : Java.Lang.Object
    {
        /// <summary>
        /// Imitates Android's view tree: views and groups keep parent links, LayoutInflater builds
        /// trees from layout XML through AndroidHost resources, and most drawing, measuring, focus
        /// and animation calls do nothing.
        /// </summary>
        private EventHandler click;
        private bool clickable;

        public View(Context context) { Context = context; }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) { }

        #region properties

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent { get; internal set; }
        public bool Enabled { get; set; } = true;
        public bool Focusable { get; set; }
        public ViewStates Visibility { get; set; }
        /// <summary>
        /// Always null here, whereas Android returns the window's token while the view is attached.
        /// </summary>
        public IBinder ApplicationWindowToken => null;
        /// <summary>
        /// Always 0, since nothing is measured; Android returns the height from the last layout.
        /// </summary>
        public int Height => 0;

        /// <summary>Buttons are clickable from the start; any view becomes clickable once Click has a handler.</summary>
        public bool Clickable
        {
            get => clickable;
            set => clickable = value;
        }

        #endregion

        #region events

        public event EventHandler Click
        {
            add { click += value; clickable = true; }
            remove { click -= value; }
        }

        public event EventHandler<KeyEventArgs> KeyPress;

        #endregion

        #region methods

        public T FindViewById<T>(int id) where T : View => Find(id) as T;

        public void SetBackgroundColor(Color color) => Background = color;
        /// <summary>
        /// These four do nothing here; Android sets the background drawable, moves focus, measures
        /// the view and runs the animation.
        /// </summary>
        public void SetBackgroundResource(int resid) { }
        public void ClearFocus() { }
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) { }
        public void StartAnimation(Animation animation) { }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;

        #endregion

        /// <summary>The arguments of KeyPress; Handled starts true, as in Mono.Android.</summary>
        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }

        #region stand-in internals

        internal void MakeClickable() => clickable = true;

        /// <summary>The colour SetBackgroundColor gave (the screen prints an opaque one on a list row).</summary>
        internal Color? Background;

        internal virtual View Find(int id) => id != -1 && Id == id ? this : null;

        /// <summary>A tap: raises Click (CompoundButton toggles first).</summary>
        internal virtual void PerformClick() => click?.Invoke(this, EventArgs.Empty);

        /// <summary>Delivers a key to the KeyPress handlers; true when one handled it.</summary>
        internal bool DispatchKey(KeyEvent e)
        {
            if (KeyPress == null) return false;
            var args = new KeyEventArgs(true, e.KeyCode, e);
            KeyPress(this, args);
            return args.Handled;
        }

        #endregion
    }

    public interface IViewParent { }

    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    /// <summary>A view holding child views in order; AddView/RemoveView keep each child's Parent.</summary>
    public class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;

        public void AddView(View child) => AddView(child, -1);

        /// <summary>Throws when the child already has a parent or index is past the end, as Android does.</summary>
        public void AddView(View child, int index)
        {
            if (child.Parent != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            if (index > Children.Count)
                throw new IndexOutOfRangeException("index=" + index + " count=" + Children.Count);
            Attach(child, index);
        }

        public void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child);
        }

        public void RemoveView(View view)
        {
            if (Children.Remove(view)) view.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var c in Children) c.Parent = null;
            Children.Clear();
        }

        internal void Attach(View child, int index)
        {
            (child.Parent as ViewGroup)?.RemoveView(child);
            child.Parent = this;
            if (child.LayoutParameters == null) child.LayoutParameters = NewLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            Children.Insert(index < 0 ? Children.Count : index, child);
        }

        internal virtual LayoutParams NewLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

        internal override View Find(int id) => base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);

        /// <summary>Width and height of a child; FillParent/MatchParent = -1, WrapContent = -2.</summary>
        public class LayoutParams : Java.Lang.Object
        {
            public const int FillParent = -1;
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            /// <summary>
            /// Ignores the margins, which Android's MarginLayoutParams stores.
            /// </summary>
            public void SetMargins(int left, int top, int right, int bottom) { }
        }
    }

    /// <summary>Builds view trees from the layout XML in Resources/layout.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context context;

        internal LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>With a root, the new view gets the root's kind of layout params; with attachToRoot it is added and the root returned.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var xml = AndroidHost.Current.Resources.Layout(resource);
            var view = Create(xml);
            if (root == null) return view;
            view.LayoutParameters = Params(root, xml);
            if (!attachToRoot) return view;
            root.AddView(view);
            return root;
        }

        private View Create(XElement e)
        {
            var view = NewView(e.Name.LocalName);
            var res = AndroidHost.Current.Resources;
            foreach (var a in e.Attributes())
            {
                string value = a.Value;
                // Only these attributes are applied and all others are ignored, whereas Android's
                // inflater applies every attribute the view supports.
                switch (a.Name.LocalName)
                {
                    case "id":
                        int slash = value.IndexOf('/');
                        int id = slash < 0 ? 0 : res.Id("id", value.Substring(slash + 1));
                        if (id != 0) view.Id = id;
                        break;
                    case "text": if (view is TextView t) t.Text = res.ResolveText(value); break;
                    case "hint": if (view is TextView h) h.Hint = res.ResolveText(value); break;
                    case "orientation": if (view is LinearLayout l) l.Orientation = value == "vertical" ? Orientation.Vertical : Orientation.Horizontal; break;
                    case "visibility": view.Visibility = value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible; break;
                    case "inputType": if (view is TextView p && value.Contains("Password")) p.InputType |= InputTypes.TextVariationPassword; break;
                    case "checked": if (view is CompoundButton c) c.Checked = value == "true"; break;
                }
            }
            if (view is ViewGroup group)
                foreach (var child in e.Elements())
                {
                    var v = Create(child);
                    v.LayoutParameters = Params(group, child);
                    group.AddView(v);
                }
            return view;
        }

        private View NewView(string name)
        {
            var app = AndroidHost.Current.AppAssembly;
            var own = typeof(View).Assembly;
            var type = name.Contains('.')
                ? app.GetType(name) ?? own.GetType(name)
                : own.GetType("Android.Widget." + name) ?? own.GetType("Android.Views." + name) ?? own.GetType("Android.Gestures." + name);
            if (type == null || !typeof(View).IsAssignableFrom(type))
                throw new InvalidOperationException("Binary XML file: Error inflating class " + name);
            var ctor = type.GetConstructor(new[] { typeof(Context) });
            if (ctor != null) return (View)ctor.Invoke(new object[] { context });
            return (View)Activator.CreateInstance(type, context, null);
        }

        private static ViewGroup.LayoutParams Params(ViewGroup parent, XElement e)
            => parent.NewLayoutParams(Size(e, "layout_width"), Size(e, "layout_height"));

        private static int Size(XElement e, string name)
        {
            var v = e.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;
            // Any size other than match_parent or fill_parent, including a dimension such as 48dp,
            // becomes WrapContent, whereas Android parses the dimension.
            return v == "match_parent" || v == "fill_parent" ? ViewGroup.LayoutParams.MatchParent : ViewGroup.LayoutParams.WrapContent;
        }
    }

    public interface IMenu
    {
        void Clear();
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        IMenuItem SetIcon(int iconRes);
    }

    /// <summary>The options menu the host fills through OnPrepareOptionsMenu; items are kept in order.</summary>
    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public void Clear() => Items.Clear();

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, order, title);
            Items.Insert(Items.Count(i => i.Order <= order), item);
            return item;
        }
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal MenuItem(int id, int order, string title) { ItemId = id; Order = order; Title = title; }

        public int ItemId { get; }
        internal int Order { get; }
        internal string Title { get; }

        /// <summary>
        /// Ignores the icon, which Android's MenuItem shows.
        /// </summary>
        public IMenuItem SetIcon(int iconRes) => this;
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public enum Keycode { Back = 4, Enter = 66, Menu = 82 }

    public enum KeyEventActions { Down = 0, Up = 1 }

    [Flags]
    public enum GravityFlags { CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80 }

    [Flags]
    public enum SoftInput { AdjustResize = 16, AdjustPan = 32 }
}

namespace Android.Views.InputMethods
{
    /// <summary>The soft keyboard; there is none here, so hiding it always succeeds.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true;
    }

    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
    }

    public static class AnimationUtils
    {
        /// <summary>Checks the anim resource exists; the animation itself is not played.</summary>
        public static Animation LoadAnimation(Context context, int id)
        {
            AndroidHost.Current.Resources.FilePath(id);
            return new Animation();
        }
    }
}
