/*
 * Looks up a string resource by name and returns the name itself when none exists, because
 * GetIdentifier gives 0 for an unknown name and GetText(0) throws.
 */
using Android.Content.Res;

namespace VelreVo
{
	public class TTLocaleHelper
	{
		public static string getLocaleBase (string key)
		{
			try{
				var res = AppDelegate.GetResources();
				int resID = res.GetIdentifier(key, "string", global::Android.App.Application.Context.PackageName);
				return res.GetText(resID);
			}catch(Resources.NotFoundException) {
				return key;
			}
		}
	}
}
