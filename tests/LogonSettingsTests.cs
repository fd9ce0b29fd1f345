using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace VelreVo.Tests
{
	/// <summary>
	/// The first run, logon, log out and settings jobs of MainScreen and TTSettingScreen, and the
	/// logon rules they rest on, against the web service replacement.
	/// </summary>
	public class LogonSettingsTests
	{
		const string Refused = "Gebruikersnaam of wachtwoord onjuist";
		const string NotLoggedIn = "You are not logged in.";

		#region Jobs on the device

		/// <summary>
		/// Job 1: with nothing stored the alert asks for the account and Ok opens the settings with
		/// the first-setup header; after a Save that leaves the account empty, Ok on the alert no
		/// longer pushes the user into the settings.
		/// </summary>
		[Fact]
		public void FirstRunAsksForTheAccountOnce()
		{
			using (var rig = new Rig())
			{
				Assert.Contains("No account has been set", rig.Screen);
				string settings = rig.Run("tap Ok");
				Assert.Contains("=== TTSettingScreen ===", settings);
				Assert.Contains("0. Welcome!", settings);
				Assert.Contains("2. Username", settings);

				Assert.Contains("No account has been set", rig.Run("tap Save"));
				string main = rig.Run("tap Ok");
				Assert.Contains("=== MainScreen ===", main);
				Assert.Contains(NotLoggedIn, main);
			}
		}

		/// <summary>
		/// Job 2: every editor of the settings screen keeps its value; the timeout editor opened
		/// and closed twice keeps 30 and its far end is 110; Save stores the values (the password
		/// encrypted, the switches as "true"/"false") and MainScreen logs on.
		/// </summary>
		[Fact]
		public void SettingsAreEditedSavedAndUsedToLogOn()
		{
			using (var rig = new Rig())
			{
				rig.Run("tap Ok");
				rig.Enter("Username", "jan");
				rig.Enter("Password", "welkom");
				rig.Enter("Server", rig.Address);
				rig.Run("tap Timeout", "tap Done", "tap Timeout", "tap Done");
				Assert.Contains("Timeout | 30s", rig.Screen);
				Assert.Contains("Timeout | 110s", rig.Run("tap Timeout", "set seek1 1000", "tap Done"));
				rig.Run("set Colleague colours on");

				string main = rig.Run("tap Save");
				Assert.Contains("[Time registration]", main);
				Assert.Contains("[Leave]", main);
				Assert.Contains("[Appointments]", main);
				Assert.DoesNotContain(NotLoggedIn, main);

				Assert.Equal("jan", Stored(rig, "username"));
				Assert.Equal(rig.Address, Stored(rig, "server"));
				Assert.Equal("110", Stored(rig, "timeout"));
				Assert.Equal("true", Stored(rig, "colorEmp"));
				Assert.Equal("false", Stored(rig, "ssl_mode"));
				Assert.NotEqual("welkom", Stored(rig, "password"));
				Assert.Equal("welkom", TTCryptHelper.Decrypt(Stored(rig, "password")));
			}
		}

		/// <summary>
		/// Job 3: a wrong stored password shows the server's message and the "not logged in" text;
		/// once corrected, the logon at the next start shows just the buttons the user's rights
		/// allow (anna, here with a username holding an "&": appointments only); the username and
		/// password never appear in a request's address.
		/// </summary>
		[Fact]
		public void StartLogsOnAndShowsTheButtonsTheRightsAllow()
		{
			using (var rig = new Rig())
			{
				List<string> requests = Requests(rig);
				lock (rig.Server.Gate) rig.Server.Data.Employees.Single(x => x.Username == "anna").Username = "anna&co";
				string refused = rig.SetUp("anna&co", "fout");
				Assert.Contains("dialog: Log in", refused);
				Assert.Contains(Refused, refused);
				Assert.Contains(NotLoggedIn, rig.Run("tap Ok"));
				Assert.DoesNotContain("[Appointments]", rig.Screen);

				rig.Run("menu Settings");
				rig.Enter("Password", "agenda");
				rig.Run("tap Save");
				int sessions = Sessions(rig);
				string main = rig.Restart();
				Assert.Equal(sessions + 1, Sessions(rig));
				Assert.Contains("[Appointments]", main);
				Assert.DoesNotContain("[Time registration]", main);
				Assert.DoesNotContain("[Leave]", main);
				Assert.DoesNotContain(NotLoggedIn, main);
				lock (requests) Assert.DoesNotContain(requests, r => r.Contains("anna") || r.Contains("password"));
			}
		}

		/// <summary>
		/// Job 4: with only a server saved MainScreen asks for the username and password; the
		/// login menu item brings the dialog back, a wrong password shows the server's message and
		/// the dialog again, and the right one logs on without storing the username.
		/// </summary>
		[Fact]
		public void CredentialsTypedInTheDialogLogOn()
		{
			using (var rig = new Rig())
			{
				Assert.Contains("inputUsername", SetUpServerOnly(rig));
				Assert.Contains("* Log in", rig.Run("tap Cancel", "menu"));
				Assert.Contains("inputUsername", rig.Run("menu Log in"));

				Assert.Contains(Refused, LogOnInDialog(rig, "piet", "fout"));
				Assert.Contains("inputUsername", rig.Run("tap Ok"));

				string main = LogOnInDialog(rig, "piet", "geheim");
				Assert.Contains("[Time registration]", main);
				Assert.DoesNotContain("[Leave]", main);
				Assert.Contains("* Log out", rig.Run("menu"));
				Assert.Equal("", Stored(rig, "username"));
			}
		}

		/// <summary>
		/// Job 5: Log out clears the session and logs on again, which asks for the credentials;
		/// the next logon gets a new token from the server.
		/// </summary>
		[Fact]
		public void LogOutClearsTheSessionAndAsksAgain()
		{
			using (var rig = new Rig())
			{
				SetUpServerOnly(rig);
				LogOnInDialog(rig, "jan", "welkom");
				string after = rig.Run("menu Log out");
				Assert.Contains(NotLoggedIn, after);
				Assert.Contains("inputUsername", after);
				Assert.DoesNotContain("[Time registration]", after);
				Assert.Contains("[Leave]", LogOnInDialog(rig, "jan", "welkom"));
				Assert.Equal(2, Sessions(rig));
			}
		}

		/// <summary>
		/// Job 6: a long press asks to clear the row it was made on (below the first-setup header
		/// too); No keeps the value, Yes empties the row, the cleared timeout's editor opens on 30,
		/// Save stores the values empty and the settings show the timeout as 30 again.
		/// </summary>
		[Fact]
		public void LongPressClearsOneSetting()
		{
			using (var rig = new Rig())
			{
				rig.Run("tap Ok");
				rig.Enter("Username", "jan");
				rig.Enter("Password", "welkom");
				rig.Enter("Server", rig.Address);
				Assert.Contains("Do you want to clear this value?", rig.Run("hold Username"));
				Assert.Contains("Username | jan", rig.Run("tap No"));
				string cleared = rig.Run("hold Username", "tap Yes");
				Assert.DoesNotContain("Username | jan", cleared);
				Assert.Contains("Password | ******", cleared);
				Assert.DoesNotContain("Timeout | ", rig.Run("hold Timeout", "tap Yes"));
				Assert.Contains("seek seek1: 20 ", rig.Run("tap Timeout"));
				Assert.DoesNotContain("Timeout | ", rig.Run("tap Cancel"));

				Assert.Contains(Refused, rig.Run("tap Save"));
				rig.Run("tap Ok");
				Assert.Equal("", Stored(rig, "username"));
				Assert.Equal("", Stored(rig, "timeout"));
				Assert.Contains("Timeout | 30s", rig.Run("menu Settings"));
			}
		}

		/// <summary>
		/// Job 7: Test settings with an empty server shows the incomplete-server alert, with a
		/// wrong password the server's message, and with the right account (a username holding an
		/// "&") a success toast, but none once the timeout is cleared; the username and password
		/// never appear in a request's address.
		/// </summary>
		[Fact]
		public void TestSettingsReportsTheOutcome()
		{
			using (var rig = new Rig())
			{
				List<string> requests = Requests(rig);
				lock (rig.Server.Gate) rig.Server.Data.Employees.Single(x => x.Username == "kees").Username = "kees&co";
				rig.Run("tap Ok");
				rig.Enter("Username", "kees&co");
				rig.Enter("Password", "fout");
				Assert.Contains("Please enter a server address.", rig.Run("tap Test settings"));
				rig.Run("tap Ok");
				rig.Enter("Server", rig.Address);
				Assert.Contains(Refused, rig.Run("tap Test settings"));
				rig.Run("tap Ok");
				Assert.DoesNotContain("toast:", rig.Screen);
				rig.Enter("Password", "uren");
				Assert.Contains("toast: The connection settings are correct.", rig.Run("tap Test settings"));
				Assert.DoesNotContain("toast:", rig.Run("hold Timeout", "tap Yes", "tap Test settings"));
				lock (requests) Assert.DoesNotContain(requests, r => r.Contains("kees") || r.Contains("password"));
			}
		}

		#endregion

		#region Rules

		/// <summary>
		/// settingsCheck: None without a server, even with a username or password stored; Server
		/// with a server alone (or a password that decrypts to nothing); All with a server and a
		/// username or a real password.
		/// </summary>
		[Fact]
		public void SettingsCheckRanksWhatIsStored()
		{
			using (var rig = new AppRig())
			{
				Assert.Equal(TTStorageHelper.SettingCheckResult.All, TTStorageHelper.settingsCheck());
				TTStorageHelper.SaveToStorage("", "username");
				Assert.Equal(TTStorageHelper.SettingCheckResult.All, TTStorageHelper.settingsCheck());
				TTStorageHelper.SaveToStorage(TTCryptHelper.Encrypt(""), "password");
				Assert.Equal(TTStorageHelper.SettingCheckResult.Server, TTStorageHelper.settingsCheck());
				TTStorageHelper.SaveToStorage("", "password");
				Assert.Equal(TTStorageHelper.SettingCheckResult.Server, TTStorageHelper.settingsCheck());
				TTStorageHelper.SaveToStorage("", "server");
				Assert.Equal(TTStorageHelper.SettingCheckResult.None, TTStorageHelper.settingsCheck());
				TTStorageHelper.SaveToStorage(TTCryptHelper.Encrypt("welkom"), "password");
				Assert.Equal(TTStorageHelper.SettingCheckResult.None, TTStorageHelper.settingsCheck());
				TTStorageHelper.SaveToStorage("jan", "username");
				Assert.Equal(TTStorageHelper.SettingCheckResult.None, TTStorageHelper.settingsCheck());
			}
		}

		/// <summary>
		/// CheckAuth turns TTGetEmpConfig into the rights, booking method, row order and visible
		/// rows: piet (chronology, own agenda, no leave) and kees (hours only, colleagues, leave,
		/// no signing).
		/// </summary>
		[Fact]
		public void CheckAuthDerivesTheUsersRights()
		{
			using (var rig = new AppRig("piet", "geheim"))
			{
				TTLogonHelper.LogOnLorbeZo();
				TTLogonHelper.CheckAuth();
				Assert.Equal(43, TTStorageHelper.empID);
				Assert.Equal(TTStorageHelper.TTBookAuthType.Chronology, TTStorageHelper.authorizeBookType);
				Assert.True(TTStorageHelper.authorizeBook && TTStorageHelper.authorizeBookingList);
				Assert.True(TTStorageHelper.authorizeSignOn && TTStorageHelper.authorizeSignOff);
				Assert.True(TTStorageHelper.authorizePersonAppoint && TTStorageHelper.authorizeAppointment);
				Assert.False(TTStorageHelper.authorizeOtherAppoint || TTStorageHelper.authorizeLeave);
				Assert.Equal(new[] { 2, 0, 1 }, new[] { TTStorageHelper.actRow, TTStorageHelper.prjRow, TTStorageHelper.custRow });
				Assert.True(TTStorageHelper.prjRowVisible && TTStorageHelper.custRowVisible);
				Assert.False(TTStorageHelper.factHourRowVisible);

				TTLogonHelper.ClearLogonSession();
				TTStorageHelper.SaveToStorage("kees", "username");
				TTStorageHelper.SaveToStorage(TTCryptHelper.Encrypt("uren"), "password");
				TTLogonHelper.LogOnLorbeZo();
				TTLogonHelper.CheckAuth();
				Assert.Equal(44, TTStorageHelper.empID);
				Assert.Equal(TTStorageHelper.TTBookAuthType.Hours, TTStorageHelper.authorizeBookType);
				Assert.True(TTStorageHelper.authorizeBook && TTStorageHelper.authorizeLeave);
				Assert.False(TTStorageHelper.authorizeSignOn || TTStorageHelper.authorizeSignOff || TTStorageHelper.authorizePersonAppoint);
				Assert.True(TTStorageHelper.authorizeOtherAppoint && TTStorageHelper.authorizeAppointment);
				Assert.Equal(new[] { 2, 1, 0 }, new[] { TTStorageHelper.actRow, TTStorageHelper.prjRow, TTStorageHelper.custRow });
				Assert.False(TTStorageHelper.prjRowVisible || TTStorageHelper.factHourRowVisible);
				Assert.True(TTStorageHelper.custRowVisible);
			}
		}

		/// <summary>
		/// The password as the app stores and sends it: Encrypt uses a fresh IV each time and
		/// Decrypt gives the text back; the server accepts the encrypted password, and refuses a
		/// wrong one or the plain text with its message, leaving no session.
		/// </summary>
		[Fact]
		public void EncryptedPasswordRoundTripsAndOnlyTheRightOneLogsOn()
		{
			using (var rig = new AppRig())
			{
				string first = TTCryptHelper.Encrypt("welkom"), second = TTCryptHelper.Encrypt("welkom");
				Assert.NotEqual(first, second);
				Assert.Equal(64, first.Length);
				Assert.Equal("welkom", TTCryptHelper.Decrypt(first));
				Assert.Equal("welkom", TTCryptHelper.Decrypt(second));

				foreach (string wrong in new[] { TTCryptHelper.Encrypt("fout"), "welkom" })
				{
					TTStorageHelper.SaveToStorage(wrong, "password");
					var ex = Assert.Throws<TTWebServiceException>(() => TTLogonHelper.LogOnLorbeZo());
					Assert.Equal(Refused, ex.Message);
					Assert.False(TTLogonHelper.CheckLogonSession());
				}

				TTStorageHelper.SaveToStorage(first, "password");
				TTLogonHelper.LogOnLorbeZo();
				Assert.Equal(42, TTStorageHelper.empID);
				lock (rig.Server.Gate)
					Assert.Equal(42, rig.Server.Sessions[TTStorageHelper.token]);
			}
		}

		/// <summary>
		/// An expired session (success -1) makes TTHttpHelper log on again and repeat the call,
		/// for both the JsonObject calls and the string calls of TTWebserviceCallHelper.
		/// </summary>
		[Fact]
		public void ExpiredSessionLogsOnAgainAndTheCallSucceeds()
		{
			using (var rig = new AppRig())
			{
				Assert.Equal(3, TTWebserviceCallHelper.GetEmpList().Count);
				long token = TTStorageHelper.token;

				rig.Server.ExpireSessions();
				Assert.Equal(3, TTWebserviceCallHelper.GetEmpList().Count);
				Assert.NotEqual(token, TTStorageHelper.token);
				token = TTStorageHelper.token;

				rig.Server.ExpireSessions();
				var methods = TTWebserviceCallHelper.GetListCall(new TTListCallParameters { list = ListType.LeaveMethod });
				Assert.NotEmpty(methods.LeaveMethods);
				Assert.NotEqual(token, TTStorageHelper.token);
				lock (rig.Server.Gate)
					Assert.Equal(new[] { TTStorageHelper.token }, rig.Server.Sessions.Keys.ToArray());
			}
		}

		#endregion

		#region Helpers

		/// <summary>First setup with only the server entered, then Save: the credentials dialog.</summary>
		static string SetUpServerOnly(Rig rig)
		{
			rig.Run("tap Ok");
			rig.Enter("Server", rig.Address);
			return rig.Run("tap Save");
		}

		static string LogOnInDialog(Rig rig, string user, string password)
		{
			return rig.Run("type inputUsername " + user, "type inputPassword " + password, "tap Log in");
		}

		/// <summary>A value from the phone's stored preferences.</summary>
		static string Stored(Rig rig, string key)
		{
			XDocument prefs = XDocument.Load(Path.Combine(rig.DataDir, "shared_prefs", "default.xml"));
			return prefs.Root.Elements("string").Single(e => (string)e.Attribute("name") == key).Value;
		}

		/// <summary>The addresses of the requests the server gets from now on.</summary>
		static List<string> Requests(Rig rig)
		{
			var requests = new List<string>();
			rig.Server.Log = r => { lock (requests) requests.Add(r.Substring(0, r.IndexOf(" -> "))); };
			return requests;
		}

		static int Sessions(Rig rig)
		{
			lock (rig.Server.Gate)
				return rig.Server.Sessions.Count;
		}

		#endregion
	}
}
