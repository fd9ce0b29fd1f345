/*
 * Keeps a progress dialog from being cancelled with the back key, so code must dismiss it itself.
 */
using Android.App;
using Android.Content;

namespace VelreVo
{
	public class TTProgressDialog : ProgressDialog
	{
		public TTProgressDialog (Context context) : base (context)
		{
			Initialize ();
		}
		
		void Initialize ()
		{
			this.SetCancelable(false);
		}
	}
}
