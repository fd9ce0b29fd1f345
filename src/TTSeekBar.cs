using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Runtime;

namespace VelreVo
{
	public class TTSeekBar : SeekBar, ITTComponent
	{
		/// <summary>
		/// Offset added to the raw bar values, so the bar reports Min through Max.
		/// </summary>
		private int _min;
		
		public TTSeekBar (Context context) : base(context)
		{

		}
		
		protected TTSeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer){
		}
		
		public TTSeekBar(Context context, IAttributeSet attrs) : base (context, attrs) {}
		
		public TTSeekBar(Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }
		
		public int Min {
			get {
				return _min;
			}
			set {
				_min = value;
			}
		}
		
		/// <summary>
		/// The bar holds the value less Min; with Min 5, setting 10 reads back as 10.
		/// </summary>
		public override int Progress {
			get {
				return base.Progress + _min;
			}
			set {
				base.Progress = value - _min;
			}
		}
		
		/// <summary>
		/// With Min 5, setting Max 20 stores 15 and reads back 20.
		/// </summary>
		public override int Max {
			get {
				return base.Max + _min;
			}
			set {
				base.Max = value - _min;
			}
		}
		
		public object GetInputData ()
		{
			return (this.Progress).ToString();
		}
	}
}
