extern alias server;
using System;
using System.Linq;
using Xunit;
using Srv = server::VelreVo.Server;

namespace VelreVo.Tests
{
	/// <summary>
	/// Leave: the request form with its method rows, the balance rules picker and the mail after
	/// sending, on the device against the web service replacement, and the request's parameters.
	/// </summary>
	public class LeaveTests
	{
		#region Jobs on the device

		/// <summary>
		/// J18 with the days-of-week method (kees): Send with nothing chosen, and again with a
		/// balance type 2 but no rule, gives the incomplete-form alert; the method brings the days
		/// (Monday to Friday by default) and from/to time rows; a later from date pulls the to
		/// date along; Send stores what was entered, toasts and closes the screen (no mail asked).
		/// </summary>
		[Fact]
		public void RequestLeaveForDaysOfTheWeek()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("kees", "uren");
				DateTime from = rig.Server.BaseMonday.AddDays(7), to = from.AddDays(4);
				Assert.Contains("Please fill in all required fields.", rig.Run("tap Leave", "tap Request leave", "tap Send request"));
				string form = rig.Run("tap Ok", "tap Leave type", "tap Zorgverlof", "tap Leave method", "tap Dagen van de week (tijden)");
				Assert.Contains("Days of the week | Mon,Tue,Wed,Thu,Fri\n  6. From time\n  7. To time\n  8. Balance rules", form.Replace("\r", ""));
				Assert.Contains("Days of the week | Mon,Tue,Wed,Thu,Sat", rig.Run("tap Days of the week", "tap Friday", "tap Saturday", "tap Done"));
				rig.Run("tap From time", "set time1 09:00", "tap Set", "tap To time", "set time1 12:30", "tap Set");
				Assert.Contains("To date | " + from.ToShortDateString(), rig.Run("tap From date", "set date1 " + from.ToString("yyyy-MM-dd"), "tap Set"));
				rig.Run("tap To date", "set date1 " + to.ToString("yyyy-MM-dd"), "tap Set");
				Assert.Contains("Please fill in all required fields.", rig.Run("tap Send request"));
				Assert.Contains("Balance rules | 1 rule(s) selected", rig.Run("tap Ok", "tap Balance rules", "tap ADV", "tap Done"));

				string done = rig.Run("tap Send request");
				Assert.Contains("=== TTLeaveScreen ===", done);
				Assert.Contains("toast: Leave request sent.", done);
				lock (rig.Server.Gate)
				{
					Srv.LeaveRecord r = Assert.Single(rig.Server.LeaveRequests);
					Assert.Equal(new object[] { 44, 404, 2, 1 + 2 + 4 + 8 + 32, from, to }, new object[] { r.EmpId, r.ActId, r.Method, r.Days, r.From, r.To });
					Assert.Equal(new TimeSpan?[] { new TimeSpan(9, 0, 0), new TimeSpan(12, 30, 0) }, new[] { r.FromTime, r.ToTime });
					Assert.Equal(new[] { 3 }, r.BalanceIds);
				}
			}
		}

		/// <summary>
		/// J19: balance type 3 preselects every rule; another type clears the choice; a tap
		/// selects a rule, the row counts them, reopening lists the chosen rules first (the others
		/// still shown), a long press moves a rule up, and the request carries the ids in that
		/// order (whole days, No to the mail: toast and close).
		/// </summary>
		[Fact]
		public void ChooseAndOrderBalanceRules()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("jan", "welkom");
				Assert.Contains("Balance rules | 2 rule(s) selected", rig.Run("tap Leave", "tap Request leave", "tap Leave type", "tap Compensatieverlof"));
				Assert.DoesNotContain("rule(s) selected", rig.Run("tap Leave type", "tap Vakantie"));
				Assert.Contains("Balance rules | 1 rule(s) selected", rig.Run("tap Balance rules", "tap Bovenwettelijk verlof", "tap Done"));
				string rules = rig.Run("tap Balance rules");
				Assert.Contains("1. Bovenwettelijk verlof | [x]", rules);
				Assert.Contains("2. Wettelijk verlof | [ ]", rules);
				Assert.Contains("1. Wettelijk verlof | [x]", rig.Run("tap Wettelijk verlof", "hold Wettelijk verlof", "tap Move up"));
				Assert.Contains("Balance rules | 2 rule(s) selected", rig.Run("tap Done"));

				Assert.Contains("toast: Leave request sent.", rig.Run("tap Leave method", "tap Hele dagen", "tap Send request", "tap No"));
				lock (rig.Server.Gate)
				{
					Srv.LeaveRecord r = Assert.Single(rig.Server.LeaveRequests);
					Assert.Equal(new[] { 401, 4 }, new[] { r.ActId, r.Method });
					Assert.Equal(new[] { 1, 2 }, r.BalanceIds);
				}
			}
		}

		/// <summary>
		/// J20 with the half-day method: the percentage row, then Send; the server asks for mail,
		/// Yes toasts, closes the form and opens the send intent with the subject and the
		/// server's mail text.
		/// </summary>
		[Fact]
		public void MailTheLeaveRequest()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("jan", "welkom");
				rig.Run("tap Leave", "tap Request leave", "tap Leave type", "tap Vakantie", "tap Leave method", "tap Halve dag ochtend");
				Assert.Contains("Percentage | 50", rig.Run("tap Percentage", "type edit1 50", "tap Done"));
				rig.Run("tap Remarks", "type edit1 Naar zee", "tap Done");
				Assert.Contains("Do you also want to send the leave request by e-mail?", rig.Run("tap Send request"));

				string mail = rig.Run("tap Yes");
				string text;
				lock (rig.Server.Gate)
				{
					Srv.LeaveRecord r = Assert.Single(rig.Server.LeaveRequests);
					Assert.Equal(new object[] { 1, 50, "Naar zee" }, new object[] { r.Method, r.Perc, r.Info });
					text = "Verlofaanvraag van Jan Jansen: Vakantie (Halve dag ochtend) van " + r.From.ToString("dd-MM-yyyy");
				}
				Assert.Contains("=== other app: android.intent.action.SEND ===", mail);
				Assert.Contains("type: text/plain", mail);
				Assert.Contains("android.intent.extra.SUBJECT: Leave request", mail);
				Assert.Contains("android.intent.extra.TEXT: " + text, mail);
				Assert.Contains("Toelichting: Naar zee", mail);
				Assert.Contains("toast: Leave request sent.", mail);
				Assert.Contains("=== TTLeaveScreen ===", rig.Run("back"));
			}
		}

		#endregion

		#region LeaveRequestCall

		/// <summary>
		/// The request's rows per method: 1/5 send the percentage (empty stays empty) and no days,
		/// 2 the days mask with from/to times, 3 the mask with "H:mm" hours, 4 nothing more; and
		/// per balance type: 0 sends no rules, 1 and 2 the chosen ids in order, 4 every rule of
		/// the balance reply, comma separated.
		/// </summary>
		[Fact]
		public void LeaveRequestCallSendsTheRowsOfEachMethodAndBalanceType()
		{
			using (var rig = new AppRig())
			{
				TTLogonHelper.LogOnLorbeZo();
				Srv.LeaveRecord r = Send(rig, Request("1", "401", 1, "", p => p.methodPercent = "50"));
				Assert.Equal(new int?[] { 50, null }, new[] { r.Perc, r.Days });
				Assert.Empty(r.BalanceIds);
				r = Send(rig, Request("5", "402", 0, "1"));
				Assert.Null(r.Perc);
				Assert.Empty(r.BalanceIds);

				r = Send(rig, Request("2", "404", 2, "3,1", p => { p.methodDays = "1000001"; p.methodFrom = "8:00"; p.methodTo = "12:15"; }));
				Assert.Equal(new object[] { 1 + 64, new TimeSpan(8, 0, 0), new TimeSpan(12, 15, 0) }, new object[] { r.Days, r.FromTime, r.ToTime });
				Assert.Equal(new[] { 3, 1 }, r.BalanceIds);

				r = Send(rig, Request("3", "403", 3, "4", p => p.methodHours = "4:30"));
				Assert.Equal(new object[] { 31, new TimeSpan(4, 30, 0), null }, new object[] { r.Days, r.Hours, r.FromTime });
				Assert.Equal(new[] { 4 }, r.BalanceIds);

				r = Send(rig, Request("4", "404", 4, "", null, 1, 3));
				Assert.Equal(new object[] { null, null, null }, new object[] { r.Days, r.Perc, r.Hours });
				Assert.Equal(new[] { 1, 3 }, r.BalanceIds);
			}
		}

		/// <summary>
		/// The missing values the form stops on: from and to date, type, method, and the rules of
		/// balance types 2 and 3; each names the value and nothing reaches the server.
		/// </summary>
		[Fact]
		public void LeaveRequestCallRefusesMissingValues()
		{
			using (var rig = new AppRig())
			{
				TTLogonHelper.LogOnLorbeZo();
				var cases = new (string, TTLeaveRequestCallParameters)[]
				{
					("fromDate", Request("4", "401", 1, "", p => p.fromDate = "")),
					("toDate", Request("4", "401", 1, "", p => p.toDate = "")),
					("leaveType", Request("4", "", 1, "")),
					("leaveMethod", Request("", "401", 1, "")),
					("methodBalance", Request("4", "404", 2, "")),
					("methodBalance", Request("4", "403", 3, "")),
				};
				foreach (var (name, p) in cases)
					Assert.Equal(name, Assert.Throws<TTValueMissingException>(() => TTWebserviceCallHelper.LeaveRequestCall(p)).Message);
				lock (rig.Server.Gate)
					Assert.Empty(rig.Server.LeaveRequests);
			}
		}

		/// <summary>A request as the form builds it: tomorrow, the days row's default mask, the given balance reply.</summary>
		private static TTLeaveRequestCallParameters Request(string method, string type, int balanceType, string balance,
			Action<TTLeaveRequestCallParameters> fill = null, params int[] rules)
		{
			string day = DateTime.Today.AddDays(1).ToShortDateString();
			var p = new TTLeaveRequestCallParameters
			{
				fromDate = day, toDate = day, leaveMethod = method, leaveType = type, methodDays = "0011111", methodBalance = balance,
				callResult = new TTLeaveBalanceCallResult { BalanceType = balanceType, rules = rules.Select(id => new TTLeaveBalanceRule { Id = id }).ToList() }
			};
			fill?.Invoke(p);
			return p;
		}

		private static Srv.LeaveRecord Send(AppRig rig, TTLeaveRequestCallParameters p)
		{
			TTWebserviceCallHelper.LeaveRequestCall(p);
			lock (rig.Server.Gate)
				return rig.Server.LeaveRequests.Last();
		}

		#endregion
	}
}
