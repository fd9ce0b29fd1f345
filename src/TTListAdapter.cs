/*
 * Flattens sectioned row data into one Android list. ParseItems groups TTAdapterData items by
 * Section into TTSectionAdapter instances, and each section shows as a header row followed by its
 * rows. GetItem, GetItemViewType, IsEnabled and GetView map a flat position the same way: they
 * subtract each section's size (rows plus header) until the position falls inside one. The headers
 * adapter and the sections dictionary are filled together, so the header at an index belongs to
 * the section reached at that index. NotifyDataSetChanged rebuilds both from the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Text.Util;
using Android.Graphics;
using Android.Runtime;

namespace VelreVo
{
	public class TTListAdapter : BaseAdapter
	{
		private const int TypeSectionHeader = 0;
		
		private Activity mContext;
		/// <summary>
		/// Optional titles keyed by sectionID; when it is present, ParseItems also renumbers rows
		/// and sections.
		/// </summary>
		private List<TTSection> sectionData;

		// indicates wheter the list contains a static TopCell.
		private int positionOffset;
		public bool Wrapped
		{
			get
			{
				if (positionOffset == 1)
					return true;
				else return false;
			}
			set
			{
				if (value)
				{
					positionOffset = 1;
				}
				else
				{
					positionOffset = 0;
				}
			}
		}

		public int PositionOffset {
			get { return positionOffset; }
		}

		/// <summary>
		/// The caller's list, kept by reference; NotifyDataSetChanged re-parses it, so changes made
		/// to it show after that call.
		/// </summary>
		private List<TTAdapterData> _adapterData;

		/// <summary>
		/// Keyed by title or by section number as a string; a repeated key makes AddSection throw.
		/// </summary>
		Dictionary<string, ITTAdapter> sections = new Dictionary<string, ITTAdapter>();

		/// <summary>
		/// Header captions, in the same order as the sections were added; untitled sections get an
		/// empty caption.
		/// </summary>
		ArrayAdapter<string> headers;

		private int LayoutResource = global::VelreVo.Resource.Layout.CellViewTTPropertyCell;
		
		#region Constructors

		public TTListAdapter(Activity c, List<TTAdapterData> _items, List< TTSection> _sections = null) : base()
		{
			mContext = c;
			_adapterData = _items;
			
			headers = new ArrayAdapter<string>(mContext, Resource.Layout.CellTTListPartHeader);

			sectionData = _sections;

			ParseItems(_items);
		}

		public TTListAdapter(Activity c, List<TTAdapterData> _items, int _layoutresource, List<TTSection> _sections = null) : base()
		{
			mContext = c;
			LayoutResource = _layoutresource;
			_adapterData = _items;
			
			headers = new ArrayAdapter<string>(mContext, Resource.Layout.CellTTListPartHeader);

			sectionData = _sections;

			ParseItems(_items);
		}

		#endregion

		public void ClearAdapter ()
		{
			headers.Clear();
			sections.Clear();
		}

		public void AddSection (string section, ITTAdapter adapter)
		{
			this.headers.Add(section);
			this.sections.Add(section, adapter);
		}
		
		/// <summary>
		/// Untitled section: the header text is empty and the key is the number, so 3 becomes "3",
		/// which a section titled "3" would collide with.
		/// </summary>
		public void AddSection (int sectionId, ITTAdapter adapter)
		{
			this.headers.Add ("");
			this.sections.Add (sectionId.ToString (), adapter);
		}

		/// <summary>
		/// Visits section numbers from 0 up to the highest one, so items with a negative Section
		/// are never shown and numbers with no items add no section.
		/// </summary>
		private void ParseItems (List<TTAdapterData> _items)
		{
			int mainSectionID = 0;
			int maxSection = 0;

			if (_items.Count > 0)
			{
				 maxSection = _items.Max (adapter => adapter.Section);
			}

			for (int i = 0; i <= maxSection; i++)
			{
				var itemsBySection = new List<TTAdapterData>();

				var itemsToUse = _items.FindAll (d => d.Section == i);
				
				if (itemsToUse.Count > 0)
				{
					// With section data, each non-empty section is renumbered: the clones get
					// consecutive Section ids and Row 0, 1, 2 in list order. For example, items in
					// sections 0 and 2 end up in sections 0 and 1.
					if (sectionData != null)
					{
						TTSection findSection = sectionData.Find(d => d.sectionID == i);

						int max = 0; 
						foreach (TTAdapterData item in itemsToUse)
						{
							// Cloned so that renumbering leaves the caller's items unchanged; the
							// rows* queries read those items.
							var itemToAdd = (TTAdapterData)item.Clone ();
							
							itemToAdd.Section = mainSectionID;
							itemToAdd.Row = max;
							itemsBySection.Add (itemToAdd);
							max++;
						}
						
						var section = new TTSectionAdapter (mContext, itemsBySection, LayoutResource);
						
						mainSectionID++;
						
						if (findSection != null) {
							this.AddSection(findSection.Title, section);
						} else {
							this.AddSection(i, section);
						}

					} else {
						
						// Without section data the items are used as they are, so their Row values
						// must match their index in the section for TTSectionAdapter's Row lookups
						// to find them.
						var section = new TTSectionAdapter (mContext, itemsToUse, LayoutResource);
						
						this.AddSection(i, section);
					}
				}
			}
		}
		
		/// <summary>
		/// A header position returns the section key, and a row position returns what the section
		/// adapter gives for the index inside it. With sections of 2 and 3 rows, position 4 skips
		/// the first section (size 3), becomes 1 and yields row 0 of the second section.
		/// </summary>
		public override Java.Lang.Object GetItem (int position)
		{
			// Walk sections to find the proper one.
			
			foreach(string s in sections.Keys) {
				var adapter = sections[s];
				var size = adapter.Count + 1;
				
				// check if position inside this section
				if (position == 0) return s;
				if (position < size) return adapter.GetItem (position - 1);
				
				// otherwise jump into next section
				position -= size;
			}
			return null;
		}

		public override int Count {
			get {
				// Each section adds one header row, so sections of 2 and 3 rows give 7.
				return sections.Values.Sum (adapter => adapter.Count + 1);
			}
		}

		public override int ViewTypeCount {
			get {
				// One type for headers and one for rows: every section is a TTSectionAdapter with
				// the same row layout. The list reads this count once, when the adapter is set, so
				// it must not grow when NotifyDataSetChanged adds sections.
				return 2;
			}
		}

		public override int GetItemViewType (int position)
		{
			// Row types are shifted past the header type; all sections share them, so they stay
			// below ViewTypeCount.
			int typeOffset = TypeSectionHeader + 1; // start counting from here
			
			foreach (string s in sections.Keys) {
				var adapter = sections[s];
				var size = adapter.Count + 1;
				
				// check if position inside this section
				if (position == 0) return TypeSectionHeader;
				// TTSectionAdapter keeps BaseAdapter's default type 0, so every row resolves to 1.
				if (position < size) return typeOffset + adapter.GetItemViewType (position - 1);
				
				// otherwise jump into next section
				position -= size;
			}			
			
			return -1;
		}

		public override void NotifyDataSetChanged ()
		{
			// Clearing comes first because re-adding the same keys to a filled dictionary would
			// throw.
			ClearAdapter ();
			ParseItems (_adapterData);
			base.NotifyDataSetChanged ();
		}
		
		public override bool AreAllItemsEnabled ()
		{
			return false;
		}

		public override bool IsEnabled (int position)
		{
			foreach (string s in sections.Keys) {
				// Every section must be a TTSectionAdapter here, or the cast throws.
				TTSectionAdapter adapter = (TTSectionAdapter)sections [s];
				var size = adapter.Count + 1;
				
				// check if position inside this section
				if (position == 0) return false;
				if (position < size) return adapter.IsEnabled (position - 1);
				
				// otherwise jump into next section
				position -= size;
			}			

			return true;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			int sectionIndex = 0;
			// sectionIndex picks the header caption and relies on key enumeration following the
			// order in which the sections were added.
			foreach (string s in sections.Keys) {
				var adapter = sections[s];
				var size = adapter.Count + 1;
				
				// check if position inside this section
				if (position == 0) return headers.GetView(sectionIndex, convertView, parent);
				if (position < size) return adapter.GetView (position - 1, convertView, parent);
				
				// otherwise jump into next section
				position -= size;
				sectionIndex++;
			}
			return null;
		}

		public List<TTAdapterData> GetAdapterItems()
		{
			return _adapterData;
		}

		public TTListDelegate GetDelegate()
		{
			return new TTListDelegate(this);
		}

		public Dictionary<string, ITTAdapter> GetSections()
		{
			return sections;
		}

		public override long GetItemId (int position)
		{
			return position;
		}
		
		/// <summary>
		/// Filters the caller's original list, not the renumbered clones, so Row and Section are
		/// compared as the caller set them; with ignoreSections only Row counts. For example,
		/// rowData at Section 1 Row 2 returns the Section 1 items with Row 2 or more, in list
		/// order.
		/// </summary>
		public List<TTAdapterData> rowsAtOrAfter (TTAdapterData rowData, bool ignoreSections = false)
		{
			var list = _adapterData.FindAll (data => {
				
				var sectionBool = false;
				
				if (ignoreSections)
				{
					sectionBool = true;
				} else if (data.Section == rowData.Section) {
					sectionBool = true;
				} else {
					sectionBool = false;
				}
				
				if (data.Row >= rowData.Row) {
					if (sectionBool) {
						return true;
					}
				}
				
				return false;
			} );
			
			return list;
		}
		
		/// <summary>
		/// Same filter as rowsAtOrAfter but with a strictly greater Row, so rowData itself is left
		/// out.
		/// </summary>
		public List<TTAdapterData> rowsAfter (TTAdapterData rowData, bool ignoreSections = false)
		{
			var list = _adapterData.FindAll (data => {
				
				var sectionBool = false;
				
				if (ignoreSections)
				{
					sectionBool = true;
				} else if (data.Section == rowData.Section) {
					sectionBool = true;
				} else {
					sectionBool = false;
				}
				
				if (data.Row > rowData.Row) {
					if (sectionBool) {
						return true;
					}
				}
				
				return false;
			} );
			
			return list;
		}
		
		/// <summary>
		/// Keeps rows at or below rowData's Row; here ignoreSections has no default, unlike in the
		/// After variants.
		/// </summary>
		public List<TTAdapterData> rowsAtOrBefore (TTAdapterData rowData, bool ignoreSections)
		{
			var list = _adapterData.FindAll (data => {
				
				var sectionBool = false;
				
				if (ignoreSections)
				{
					sectionBool = true;
				} else if (data.Section == rowData.Section) {
					sectionBool = true;
				} else {
					sectionBool = false;
				}
				
				if (data.Row <= rowData.Row) {
					if (sectionBool) {
						return true;
					}
				}
				
				return false;
			} );
			
			return list;
		}

		public List<TTAdapterData> rowsBefore (TTAdapterData rowData, bool ignoreSections)
		{
			var list = _adapterData.FindAll (data => {
				
				var sectionBool = false;
				
				if (ignoreSections)
				{
					sectionBool = true;
				} else if (data.Section == rowData.Section) {
					sectionBool = true;
				} else {
					sectionBool = false;
				}
				
				if (data.Row < rowData.Row) {
					if (sectionBool) {
						return true;
					}
				}
				
				return false;
			} );
			
			return list;
		}
	}

	/// <summary>
	/// Serves the rows of one section and matches each row by its Row field, not by its list index,
	/// so a row is found only when its Row equals its position.
	/// </summary>
	public class TTSectionAdapter : BaseAdapter, ITTAdapter
	{
		private Activity mContext;
		private List<TTAdapterData> adapterItems;

		private int LayoutResource = global::VelreVo.Resource.Layout.CellViewTTPropertyCell;

		#region Constructors
		public TTSectionAdapter (Activity c, List<TTAdapterData> _items) : base()
		{
			mContext = c;

			adapterItems = _items;
		}

		public TTSectionAdapter (Activity c, List<TTAdapterData> _items, int _layoutresource) : base()
		{
			mContext = c;

			adapterItems = _items;

			LayoutResource = _layoutresource;
		}
		#endregion

		public override int Count {
			get {
				return adapterItems.Count;
			}
		}

		/// <summary>
		/// Returns the position itself, not the row; GetBaseItem returns the TTAdapterData.
		/// </summary>
		public override Java.Lang.Object GetItem (int position)
		{
			return position;
		}

		public object GetBaseItem(int position)
		{
			return adapterItems.Find(data => {		
				if (data.Row == position) {
					return true;
				} else {
					return false;
				}
			});
		}
		
		public override bool AreAllItemsEnabled ()
		{
			return false;
		}

		public override long GetItemId (int position)
		{
			TTAdapterData a = adapterItems.Find(data => {		
				if (data.Row == position) {
					return true;
				} else {
					return false;
				}
			});
			
			// Throws if no row has this Row value, since a stays null.
			return a.TagId;
		}
		
		public override bool IsEnabled (int position)
		{
			TTAdapterData item = adapterItems.Find(data => {		
				if (data.Row == position) {
					return true;
				} else {
					return false;
				}
			});
			
			if (item != null) {
				return item.Enabled;
			}
			
			return base.IsEnabled (position);
		}
		
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var item = adapterItems.Find(data => {		
				if (data.Row == position) {
					return true;
				} else {
					return false;
				}
			});

			
			if (item != null) {
				
				// Inflates a fresh view on every call and ignores convertView for data rows.
				var view = mContext.LayoutInflater.Inflate (LayoutResource, parent, false) as RelativeLayout;
				
				view.SetBackgroundColor (item.BackgroundColor);
				
				var title = view.FindViewById<TextView>(Resource.Id.TTCellViewTitle);
				
				if (title != null) {
					title.Text = item.Label;
				}
				
				var value = view.FindViewById<TextView>(Resource.Id.TTCellViewValue);

				if (value != null) {
					if (!item.SecureValue) {
						value.Text = item.Value;
					} else {
						// One asterisk per character, so "abc" shows as "***"; Value must not be
						// null here.
						var a = new StringBuilder();
						
						for (int i = 0; i < item.Value.Count(); i++) {
							a.Append("*");
						}
						
						value.Text = a.ToString();
					}
					
					Android.Text.Util.Linkify.AddLinks(value, item.ValueMatchOptions);
				}
				
				var icon = view.FindViewById<ImageView>(Resource.Id.TTCellViewIcon);
				
				if (icon != null) {
					// For the no-icon marker -100, the icon view is removed from the layout.
					if (item.ImageResource != -100)
					{
						icon.SetImageResource(item.ImageResource);
					} else {
						view.RemoveView(icon);
					}
				}
				
				var accessoryView = view.FindViewById<LinearLayout>(Resource.Id.TTCellViewAccessory);
				
				if (accessoryView != null) {
					if (item.AccessoryView != null)
					{
						// A view can have only one parent, so the accessory is detached from the
						// row it was last shown in before it is added here.
						var parentLay = (ViewGroup)item.AccessoryView.Parent;
						
						if (parentLay != null) {
							parentLay.RemoveView(item.AccessoryView);
						}
						
						accessoryView.AddView (item.AccessoryView);
					} else {
						view.RemoveView(accessoryView);
					}
				}
				
				var checkBox = view.FindViewById<CheckBox>(Resource.Id.TTPartCheckBoxPicker);
				
				if (checkBox != null) {
					// The check box is neither focusable nor clickable, so the row itself receives
					// the list's item clicks.
					checkBox.Focusable = false;
					checkBox.Clickable = false;

					checkBox.Checked = item.Selected;
				}
				
				return view;
			}
			
			// No row has this Row value, so the result is an empty cell that reuses convertView
			// when one is given.
			var res = ( convertView ?? mContext.LayoutInflater.Inflate (LayoutResource, parent, false) ) as RelativeLayout;

			return res;
		}

		public List<TTAdapterData> GetAdapterItems()
		{
			return adapterItems;
		}
	}
}
