using Xunit;

namespace VelreVo.Tests
{
	public class StartTests
	{
		/// <summary>
		/// A new user's first start: the setup alert, Ok opens the settings with the first-setup
		/// header, back returns, the menu holds the settings item, and a second start keeps what
		/// was saved.
		/// </summary>
		[Fact]
		public void FirstStartAsksForTheAccountAndASecondStartKeepsIt()
		{
			using (var rig = new Rig())
			{
				Assert.Contains("=== MainScreen ===", rig.Screen);
				Assert.Contains("No account has been set", rig.Screen);
				Assert.Contains("Welcome!", rig.Run("tap Ok"));
				Assert.Contains("=== MainScreen ===", rig.Run("back"));
				Assert.Contains("* Settings", rig.Run("menu"));

				rig.Run("menu Settings");
				rig.Enter("Server", rig.Address);
				rig.Run("tap Save");
				Assert.Contains("Server | " + rig.Address, rig.Restart() + rig.Run("menu Settings"));
			}
		}
	}
}
