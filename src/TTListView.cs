/*
 * A ListView that reports no input value, uses a transparent cache color hint, animates one row on
 * request and forwards item clicks and long clicks to one ITTListDelegate at a time. It remembers
 * whether a header view was added. When a TTListAdapter is assigned, it stores that fact in the
 * adapter's Wrapped flag, so headers must be added before the adapter is set.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Runtime;
using Android.Views.Animations;

namespace VelreVo
{
	public class TTListView : ListView, ITTComponent
	{	
		private Context mContext;
		
		private bool wrapAdapter;
		
		/// <summary>
		/// The cast holds only while a TTListAdapter is the assigned adapter.
		/// </summary>
		private TTListAdapter _ttAdapter { get { return (TTListAdapter)Adapter; }}
		
    	public TTListView(Context context) :
        	base(context){
    	   Initialize();
    	   mContext = context;
    	}		

    	public TTListView(Context context, IAttributeSet attrs) : 
        	base(context, attrs) {
        	Initialize();
        	mContext = context;
    	}

    	public TTListView(Context context, IAttributeSet attrs, int defStyle) :
        	base(context, attrs, defStyle) {
        	Initialize();
        	mContext = context;
    	}

    	/// <summary>
    	/// This constructor does not call Initialize; mContext comes from the wrapped view.
    	/// </summary>
    	public TTListView(IntPtr javaReference, JniHandleOwnership transfer) :
        	base(javaReference, transfer){
        	mContext = Context;
    	}

		
		void Initialize(){
			// A transparent cache color hint keeps the list from drawing a solid color behind its
			// rows while scrolling.
			CacheColorHint = Android.Graphics.Color.Transparent;
		}
		
		public void InsertItemAt(int index){
			Animation insertAnim = AnimationUtils.LoadAnimation(mContext, Resource.Animation.add_element);
      		insertAnim.Duration = 500;
        	// index counts visible child views, not adapter positions. The row must be on screen
        	// for GetChildAt to return it.
        	this.GetChildAt(index).StartAnimation(insertAnim);
		}
		
		private EventHandler<AdapterView.ItemClickEventArgs> _itemClick;
		private EventHandler<AdapterView.ItemLongClickEventArgs> _longClick;
		public void SetDelegate(ITTListDelegate _delegate){
			// Detaches the previous delegate's handlers first, so repeat calls leave only the
			// newest delegate attached.
			if(_itemClick != null){
				base.ItemClick -= _itemClick;
				_itemClick = null;
			}
			if(_longClick != null){
				base.ItemLongClick -= _longClick;
				_longClick = null;
			}
			
			base.ItemClick += _delegate.OnItemClickM;
			_itemClick = _delegate.OnItemClickM;
			base.ItemLongClick += _delegate.OnLongItemClickM;
			_longClick = _delegate.OnLongItemClickM;
		}

		public override void AddHeaderView (View v) {
			base.AddHeaderView(v);
			wrapAdapter = true;
		}		
		
		public override IListAdapter Adapter {
			get {
				return base.Adapter;
			}
			set {				
				TTListAdapter tmp = value as TTListAdapter;
				
				if(tmp != null) {
					tmp.Wrapped = wrapAdapter;	
				}

				base.Adapter = value;
			}
		}

		/// <summary>
		/// A list has no single value; its screen reads the selected rows itself.
		/// </summary>
		public object GetInputData ()
		{
			return null;
		}
	}
}
