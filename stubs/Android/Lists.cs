// Stand-in for Android's Android.Widget lists: AdapterView, ListView with header/footer views, and the adapters.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>A view whose children come from an adapter; raises ItemClick/ItemLongClick with positions.</summary>
    public abstract class AdapterView : ViewGroup
    {
        /// <summary>
        /// Imitates Android.Widget list views and adapters: a ListView keeps its adapter and wraps
        /// it with any header and footer views in a HeaderViewListAdapter, and its internal Layout
        /// pass asks the current adapter for every row once a new adapter, a new header or footer,
        /// or NotifyDataSetChanged has marked it dirty.
        /// </summary>
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        internal void RaiseItemClick(View view, int position, long id) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));

        /// <summary>A long click nobody handles falls back to a click, as on Android.</summary>
        internal void RaiseItemLongClick(View view, int position, long id)
        {
            var args = new ItemLongClickEventArgs(this, view, position, id);
            ItemLongClick?.Invoke(this, args);
            if (ItemLongClick == null || !args.Handled) RaiseItemClick(view, position, id);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public bool Handled { get; set; } = true;
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class AbsListView : AdapterView
    {
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Color CacheColorHint { get; set; }

        internal override ViewGroup.LayoutParams NewLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
        }
    }

    /// <summary>
    /// A list of rows. Setting Adapter or a data change marks it for layout; the host's next layout
    /// asks the adapter for Count and GetView(position, null, this) again. Header views come first and
    /// count in the positions; with headers or footers, Adapter returns a HeaderViewListAdapter.
    /// </summary>
    public class ListView : AbsListView
    {
        private IListAdapter adapter;
        private HeaderViewListAdapter wrapper;
        private readonly List<View> headers = new List<View>();
        private readonly List<View> footers = new List<View>();

        public ListView(Context context) : base(context) { }
        /// <summary>
        /// The attribute set and style are ignored here, whereas Android's ListView reads its XML
        /// attributes from them.
        /// </summary>
        public ListView(Context context, IAttributeSet attrs) : base(context) { }
        public ListView(Context context, IAttributeSet attrs, int defStyle) : base(context) { }
        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual IListAdapter Adapter
        {
            get => Current;
            set
            {
                if (adapter is BaseAdapter old) old.Changed -= MarkDirty;
                adapter = value;
                if (adapter is BaseAdapter now) now.Changed += MarkDirty;
                Wrap();
            }
        }

        public virtual void AddHeaderView(View v)
        {
            headers.Add(v);
            Wrap();
        }

        public void AddFooterView(View v)
        {
            footers.Add(v);
            Wrap();
        }

        #region stand-in internals

        internal bool Dirty = true;
        internal readonly List<View> Rows = new List<View>();

        internal IListAdapter Current => (IListAdapter)wrapper ?? adapter;

        private void MarkDirty() => Dirty = true;

        private void Wrap()
        {
            wrapper = adapter != null && headers.Count + footers.Count > 0 ? new HeaderViewListAdapter(headers, footers, adapter) : null;
            Dirty = true;
        }

        /// <summary>Rebuilds the rows from the adapter when marked; a failing GetView leaves a null row.</summary>
        internal void Layout(Action<Exception> crash)
        {
            if (!Dirty) return;
            Dirty = false;
            RemoveAllViews();
            Rows.Clear();
            var a = Current;
            int count = 0;
            try { count = a?.Count ?? 0; } catch (Exception e) { crash(e); }
            for (int i = 0; i < count; i++)
            {
                View row = null;
                // Every row is created on each dirty layout, always with a null convertView,
                // whereas Android's ListView creates only the rows on screen and passes recycled
                // views to GetView.
                try { row = a.GetView(i, null, this); } catch (Exception e) { crash(e); }
                if (row != null) Attach(row, -1);
                Rows.Add(row);
            }
        }

        #endregion
    }

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int ViewTypeCount { get; }
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    /// <summary>Base of adapters: one view type, every row enabled; NotifyDataSetChanged makes lists lay out again.</summary>
    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public BaseAdapter() { }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual int ViewTypeCount => 1;
        public virtual int GetItemViewType(int position) => 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;

        public virtual void NotifyDataSetChanged() => Changed?.Invoke();

        internal event Action Changed;
    }

    /// <summary>Shows each item's text in a TextView of the given layout (the root, or the view with textViewResourceId).</summary>
    public class ArrayAdapter : BaseAdapter
    {
        private readonly Context context;
        private readonly int resource;
        private readonly int fieldId;
        internal readonly List<object> Items = new List<object>();

        public ArrayAdapter(Context context, int resource) : this(context, resource, 0) { }

        public ArrayAdapter(Context context, int resource, int textViewResourceId)
        {
            this.context = context;
            this.resource = resource;
            fieldId = textViewResourceId;
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, string[] objects) : this(context, resource, textViewResourceId)
        {
            Items.AddRange(objects);
        }

        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Items[position]?.ToString();
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
            var text = fieldId == 0 ? view as TextView : view.FindViewById<TextView>(fieldId);
            if (text == null)
                throw new InvalidOperationException("ArrayAdapter requires the resource ID to be a TextView");
            text.Text = Items[position]?.ToString();
            return view;
        }

        public void Clear()
        {
            Items.Clear();
            NotifyDataSetChanged();
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }

        public void Add(T item)
        {
            Items.Add(item);
            NotifyDataSetChanged();
        }

        public new T GetItem(int position) => (T)Items[position];
    }

    /// <summary>Puts header views before and footer views after the wrapped adapter's rows.</summary>
    public class HeaderViewListAdapter : Java.Lang.Object, IListAdapter
    {
        private readonly IList<View> headers;
        private readonly IList<View> footers;

        internal HeaderViewListAdapter(IList<View> headers, IList<View> footers, IListAdapter adapter)
        {
            this.headers = headers;
            this.footers = footers;
            WrappedAdapter = adapter;
        }

        public IListAdapter WrappedAdapter { get; }

        public int Count => headers.Count + WrappedAdapter.Count + footers.Count;
        public int ViewTypeCount => WrappedAdapter.ViewTypeCount;

        private int Inner(int position)
        {
            int p = position - headers.Count;
            return p >= 0 && p < WrappedAdapter.Count ? p : -1;
        }

        public Java.Lang.Object GetItem(int position) => Inner(position) is int p && p >= 0 ? WrappedAdapter.GetItem(p) : null;
        public long GetItemId(int position) => Inner(position) is int p && p >= 0 ? WrappedAdapter.GetItemId(p) : -1;
        public int GetItemViewType(int position) => Inner(position) is int p && p >= 0 ? WrappedAdapter.GetItemViewType(p) : -2;
        public bool AreAllItemsEnabled() => WrappedAdapter.AreAllItemsEnabled();
        public bool IsEnabled(int position) => Inner(position) is int p && p >= 0 ? WrappedAdapter.IsEnabled(p) : true;

        public View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < headers.Count) return headers[position];
            int p = Inner(position);
            return p >= 0 ? WrappedAdapter.GetView(p, convertView, parent) : footers[position - headers.Count - WrappedAdapter.Count];
        }
    }
}
