/*
 * Plain holder for a section's id, title and header flag; the parameterless constructor leaves
 * them at 0, null and false.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace VelreVo
{
	public class TTSection
	{
		public int sectionID;
		public String Title;
		public Boolean HasHeader;
		
		public TTSection(){}
		
		public TTSection(int sectionID, String title, Boolean hasHeader)
		{
			this.sectionID = sectionID;
			this.Title = title;
			this.HasHeader = hasHeader;
		}
	}
}
