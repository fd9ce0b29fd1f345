/*
 * Holds one options-menu entry. TTActivity shows an icon only when ImageResource is greater than
 * zero.
 */
namespace VelreVo
{
	public class TTMenuButton
	{
		public string Label;
		public int ImageResource;
		public OnClick Clicked;
	
		public TTMenuButton (string _label, int _imageResource, OnClick _clicked)
		{
			Label = _label;
			ImageResource = _imageResource;
			Clicked = _clicked;
		}
	}
}
