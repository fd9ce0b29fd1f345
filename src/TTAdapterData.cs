/*
 * Holds the data for one list row, and Clone lets TTListAdapter renumber copies of rows per
 * section without changing the caller's items.
 */
using System;
using Android.Graphics;
using Android.Text.Util;
using Android.Views;
using Android.Runtime;

namespace VelreVo
{
	public class TTAdapterData: ICloneable
	{
		public TTAdapterData ()
		{
			// Row is still 0 here, so TagId starts at 0 unless it is set after construction.
			TagId = Row;
		}


		public string Label;
		public string Value;
		public string Tag;
		/// <summary>
		/// -100 means no icon, and the section adapter then removes the icon view from the row.
		/// </summary>
		public int ImageResource = -100;
		public int Row;
		public int Section;
		public int Margin = 2;
		public bool Selected;
		public bool Enabled = true;
		public bool SecureValue;
		public View AccessoryView;
		public MatchOptions ValueMatchOptions;
		public int TagId;
		public OnClick Clicked;
		public OnClick LongClick;
		public Color BackgroundColor = Color.Transparent;

		#region ICloneable implementation
		/// <summary>
		/// A shallow copy: the clone shares AccessoryView and the click delegates with the
		/// original.
		/// </summary>
		public object Clone ()
		{
			return new TTAdapterData(){
				Label = Label, Value = Value, Tag = Tag, ImageResource = ImageResource, Row = Row, Section = Section, Margin = Margin, Selected = Selected, Enabled = Enabled,
				SecureValue = SecureValue, AccessoryView = AccessoryView, ValueMatchOptions = ValueMatchOptions, TagId = TagId, Clicked = Clicked, LongClick = LongClick,
				BackgroundColor = BackgroundColor
			};
		}
		#endregion
	}
}
