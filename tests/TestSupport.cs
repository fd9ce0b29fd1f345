extern alias server;
using System;
using System.IO;
using Android.App;
using VelreVo.Device;
using Xunit;

// The app keeps its session in static fields, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelreVo.Tests
{
	/// <summary>
	/// What a new user has: the web service replacement on a free port and a phone with an empty
	/// data folder, driven through the device's commands.
	/// </summary>
	public sealed class Rig : IDisposable
	{
		public readonly server::VelreVo.Server.TTServer Server = new server::VelreVo.Server.TTServer();
		public readonly string DataDir = Path.Combine(Path.GetTempPath(), "velrevo-" + Guid.NewGuid().ToString("N"));
		public Phone Phone;
		public string Screen;

		public Rig()
		{
			Server.Start(0);
			Phone = new Phone(DataDir);
			Screen = Phone.Start();
		}

		public string Address { get { return "127.0.0.1:" + Server.Port; } }

		/// <summary>Runs the commands in turn; each must be doable and crash nothing.</summary>
		public string Run(params string[] commands)
		{
			foreach (string command in commands)
			{
				Screen = Phone.Run(command);
				Assert.False(Screen.StartsWith("??") || Screen.Contains("!! crash"), command + "\n" + Screen);
			}
			return Screen;
		}

		/// <summary>Stops the app and starts it again on the same data folder.</summary>
		public string Restart()
		{
			Phone.Dispose();
			Phone = new Phone(DataDir);
			return Screen = Phone.Start();
		}

		/// <summary>Enters a setting through its row in the settings screen.</summary>
		public string Enter(string row, string value)
		{
			return Run("tap " + row, "type edit1 " + value, "tap Done");
		}

		/// <summary>The first-run setup: Ok on the alert, then account and server, then Save.</summary>
		public string SetUp(string user, string password)
		{
			Run("tap Ok");
			Enter("Username", user);
			Enter("Password", password);
			Enter("Server", Address);
			return Run("tap Save");
		}

		public void Dispose()
		{
			Phone.Dispose();
			Server.Dispose();
			try { Directory.Delete(DataDir, true); } catch (IOException) { }
		}
	}

	/// <summary>
	/// The app's own helpers on an installed app without a screen, for the rules the jobs rest on;
	/// the server setting points at the web service replacement.
	/// </summary>
	public sealed class AppRig : IDisposable
	{
		public readonly server::VelreVo.Server.TTServer Server = new server::VelreVo.Server.TTServer();
		public readonly string DataDir = Path.Combine(Path.GetTempPath(), "velrevo-" + Guid.NewGuid().ToString("N"));
		public readonly AndroidHost Host;

		public AppRig(string user = "jan", string password = "welkom")
		{
			Server.Start(0);
			Host = AndroidHost.Install(typeof(AppDelegate).Assembly, DataDir);
			TTLogonHelper.ClearLogonSession();
			TTStorageHelper.SaveToStorage("127.0.0.1:" + Server.Port, "server");
			TTStorageHelper.SaveToStorage(user, "username");
			TTStorageHelper.SaveToStorage(TTCryptHelper.Encrypt(password), "password");
			TTStorageHelper.SaveToStorage("30", "timeout");
		}

		public void Dispose()
		{
			TTLogonHelper.ClearLogonSession();
			Host.Shutdown();
			Server.Dispose();
			try { Directory.Delete(DataDir, true); } catch (IOException) { }
		}
	}
}
