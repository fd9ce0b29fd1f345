/*
 * Holds app-wide static state: version numbers, session and authorization flags, row settings and
 * the dialog stack the message helpers use. SaveToStorage and GetFromStorage keep strings in one
 * private shared-preferences file named "default". settingsCheck reads the server, username and
 * password entries from that file to say how complete the stored setup is.
 */
using System;
using System.Text;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Runtime;

namespace VelreVo
{
	public static class  TTStorageHelper
	{
		public const long version		= 70300;
		public const long minVersion		= 70300;

		/// <summary>
		/// A larger value means more of the settings are present.
		/// </summary>
		public enum SettingCheckResult {
			All=1,
			Server=0,
			None=-1,
		}


		public const long ownAppointment_funcID = 123;
		public const long empAppointment_funcID = 129;
		public const long moduleID = 17;

		public static int empID = -1;
		public static long token = -1;

		public static bool SSLMode = false;

		/// <summary>
		/// The context used for the package version and for the alert overload that takes no
		/// context; it must be set before either is used.
		/// </summary>
		public static Context currentContext;

		public static Color TTDefaultBackgroundColor	= Color.Rgb(66, 109, 189);
		public static Color TTDefaultNavBarColor		= Color.Rgb(65, 105, 225);
		public static Color TTDefaultToolBarColor		= Color.Rgb(65, 105, 225);

		/// <summary>
		/// Shared by every popSimpleAlert overload, each of which adds its dialog here.
		/// </summary>
		public static TTDialogStack dialogStack = new TTDialogStack();

		public static bool authorizeBook				= false;
		public static bool authorizeSignOn				= false;
		public static bool authorizeSignOff				= false;
		public static bool authorizeAppointment			= false;
		public static bool authorizeTimeRegister		= false;
		public static bool authorizePersonAppoint		= false;
		public static bool authorizeOtherAppoint		= false;
		public static bool authorizeLeave				= false;
		public static bool authorizeBookingList			= false;

		public static int actRow = 0;
		public static int prjRow = 1;
		public static int custRow = 2;

		public static bool prjRowVisible	= false;
		public static bool custRowVisible	= false;
		public static bool factHourRowVisible = false;
		public static bool optionalRowVisible = false;

		public enum TTBookAuthType {
			None = -1,
			Hours = 0,
			Chronology = 1,
			All = 2,
		}

		public static TTBookAuthType authorizeBookType = TTBookAuthType.None;

		public static bool colorEmpAppointments = false;

		/// <summary>
		/// Reads the version name from the package manager, so currentContext must be set first.
		/// </summary>
		public static string appVersion {
			get {
				return (currentContext.PackageManager.GetPackageInfo(currentContext.PackageName, (PackageInfoFlags)0)).VersionName;
			}
		}

		public static string currUsername;
		public static string currPassword;

		public static void SaveToStorage(string _value, string _key)
		{
			ISharedPreferences pref = global::Android.App.Application.Context.GetSharedPreferences(
			                              	"default", FileCreationMode.Private);

			ISharedPreferencesEditor editor = pref.Edit();
			editor.PutString(_key, _value);
			// Commit writes the change before returning.
			editor.Commit();
		}

		public static string GetFromStorage(string _key)
		{
			ISharedPreferences pref = global::Android.App.Application.Context.GetSharedPreferences(
			                              	"default", FileCreationMode.Private);

			// A missing key gives an empty string.
			return pref.GetString(_key, "");
		}

		/// <summary>
		/// For example, server "srv" with an empty username and a password that decrypts to "p"
		/// gives All, and a server alone gives Server. An empty server gives None whatever else is
		/// stored.
		/// </summary>
		public static SettingCheckResult settingsCheck ()
		{
			SettingCheckResult res = SettingCheckResult.None;

			if (GetFromStorage("server") != null && GetFromStorage("server").CompareTo("") != 0)
			{
				res = SettingCheckResult.Server;
			}

			// A stored username raises a stored server to All; without a server it counts for nothing.
			if (res == SettingCheckResult.Server && GetFromStorage("username") != null && GetFromStorage("username").CompareTo("") != 0)
			{
				res = SettingCheckResult.All;
			}

			if( res != SettingCheckResult.None && GetFromStorage ("password") != null && GetFromStorage ("password").CompareTo("") != 0 ) {
				// A password only counts if it decrypts to a non-empty string; it can raise a
				// stored server to All but never lower the result.
				if( TTCryptHelper.Decrypt(GetFromStorage ("password")).CompareTo ("") != 0 )
					res = SettingCheckResult.All;
			}

			return res;
		}
	}
}
