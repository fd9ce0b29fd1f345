using Android.App;
using Android.Content;

namespace AndroidApp.ActivityExtenions
{
	/// <summary>
	/// Screen starts shared by every activity.
	/// </summary>
	public static class ActivityExtensions
	{
		/// <summary>
		/// Starts the screen for a result, like TTActivity.StartActivity(intent, true), so the
		/// "Return" chain closes it again. slideIn names the slide-in transition of the new screen.
		/// </summary>
		public static void StartActivity(this Activity activity, Intent intent, bool slideIn)
		{
			activity.StartActivityForResult(intent, 0);
		}
	}
}
