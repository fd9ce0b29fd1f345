/*
 * Turns list clicks into the row's own Clicked or LongClick delegates. It removes the top-cell
 * offset, then walks the adapter's sections the way TTListAdapter does, skips each header and
 * looks the row up by its Row value.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;

namespace VelreVo
{
	public class TTListDelegate : ITTListDelegate
	{

		private List<TTAdapterData> source;
		private TTListAdapter listAdapter;

		public TTListDelegate (TTListAdapter _listAdapter)
		{
			source = _listAdapter.GetAdapterItems();
			listAdapter = _listAdapter;
		}

		#region ITTListDelegate implementation
		/// <summary>
		/// Event-style wrappers that forward to the listener-style methods below.
		/// </summary>
		public void OnItemClickM (object sender, AdapterView.ItemClickEventArgs args)
		{
			OnItemClick (args.Parent, args.View, args.Position, args.Id);
		}

		public void OnLongItemClickM (object sender, AdapterView.ItemLongClickEventArgs args)
		{
			OnItemLongClick (args.Parent, args.View, args.Position, args.Id);
		}

		

		public void OnItemClick (AdapterView parent, View view, int position, long id)
		{
			// Removes the top cell offset before the walk, as long click does.
			position = position - listAdapter.PositionOffset;

			TTAdapterData the_data = null;
			foreach (string s in listAdapter.GetSections().Keys) {

				var adapter = listAdapter.GetSections () [s];
				var size = adapter.Count + 1;

				if (position != 0)
				{
					// Only the first match is kept, and the loop still runs through the remaining
					// sections.
					if (position < size && the_data == null)
					{
						the_data = (TTAdapterData)adapter.GetBaseItem (position - 1);
					}
				}

				position -= size;
			}

			if (the_data != null)
			{
				if (the_data.Clicked != null)
				{
					the_data.Clicked (the_data, new EventArgs ());
				}
			}
		}

		/// <summary>
		/// Returns true only when a LongClick delegate ran; otherwise the long click counts as
		/// unhandled.
		/// </summary>
		public bool OnItemLongClick (AdapterView parent, View view, int position, long id)
		{
			bool success = false;
			position = position - listAdapter.PositionOffset;

			foreach (string s in listAdapter.GetSections().Keys) {
				
				var adapter = listAdapter.GetSections () [s];
				var size = adapter.Count + 1;
				
				if (position < size) {

					var clickItem = (TTAdapterData)adapter.GetBaseItem (position - 1);

					// The walk stops at the first matching row that has a LongClick delegate.
					if (clickItem != null && clickItem.LongClick != null) {
						clickItem.LongClick (clickItem, new EventArgs());
						success = true;
						break;
					}
				}
				
				position -= size;
			}

			return success;
		}
		#endregion

	}
}
