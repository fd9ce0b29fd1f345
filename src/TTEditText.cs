/*
 * An EditText with an empty hint whose input data is its current text.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Util;

namespace VelreVo
{
	public class TTEditText : EditText, ITTComponent
	{
		public TTEditText (Context context) : base(context)
		{
			this.Hint = "";
		}
		
		public object GetInputData ()
		{
			return this.Text;
		}
	}
}
