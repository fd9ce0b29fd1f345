/*
 * Builds a text button with 14 sp text whose onClick's Invoke runs on every Click.
 */
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Util;

namespace VelreVo
{
	public class TTBarButton : Button
	{
		public TTBarButton (Context context, string text, OnClick onClick) : base(context)
		{
			this.Text = text;
			
			SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
			
			this.Click += onClick.Invoke;
		}
	}
}
