namespace VelreVo
{
	/// <summary>
	/// Row layouts of the TTListAdapter lists, by the kind of list they show.
	/// </summary>
	public static class TTDataType
	{
		public static class System
		{
			public static class View
			{
				/// <summary>Rows with a title and a check box that shows Selected.</summary>
				public const int ListView_Selectable_TextAndSubtext = Resource.Layout.multi_list_item;
				public const int ListView_Default = Resource.Layout.CellViewTTPropertyCell;
				public const int ListView_WithSections = Resource.Layout.CellViewTTPropertyCell;
			}
		}
	}
}
