extern alias server;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;
using Srv = server::VelreVo.Server;

namespace VelreVo.Tests
{
	/// <summary>
	/// Appointments: the own and the colleagues' week, the colleague picker and its saved
	/// selection, appointment and customer details and booking from an appointment, on the device
	/// against the web service replacement, and the rules under them.
	/// </summary>
	public class AppointmentTests
	{
		#region Jobs on the device

		/// <summary>
		/// J21: my week with the year/week prompt, seven day headers and each appointment's times
		/// or "All day" under its day; previous and next week from the menu and by swipe, refresh.
		/// </summary>
		[Fact]
		public void MyAppointmentsWeekByWeek()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("jan", "welkom");
				DateTime monday = rig.Server.BaseMonday;
				string week = rig.Run("tap Appointments", "tap My appointments");
				Assert.Contains(Prompt(monday), week);
				foreach (string line in new[] { "0. -- Mon " + monday.ToShortDateString() + " --", "1. 09:00 | 10:00 | Weekstart",
					"4. 14:00 | 15:30 | Klantoverleg ACME", "7. All | day | Cursus", "9. -- Sun " + monday.AddDays(6).ToShortDateString() + " --" })
					Assert.Contains("  " + line + "\n", week);

				string last = rig.Run("menu Previous week");
				Assert.Contains(Prompt(monday.AddDays(-7)), last);
				Assert.Contains("2. 10:00 | 12:00 | Sprint review", last);
				Assert.DoesNotContain("Weekstart", last);
				Assert.Contains("Weekstart", rig.Run("swipe left"));
				Assert.Contains("2. 13:00 | 14:00 | Bezoek Korenaar", rig.Run("swipe left"));
				Assert.Contains("Bezoek Korenaar", rig.Run("menu Refresh"));
				Assert.Contains("Klantoverleg ACME", rig.Run("swipe right"));
			}
		}

		/// <summary>
		/// J22/J23: Show with nobody selected gives the alert; the chosen colleagues' week names
		/// each appointment's employee, uncoloured, then coloured per employee once the setting
		/// is on; select all ticks everyone and deselect all clears them.
		/// </summary>
		[Fact]
		public void ColleaguesWeekNamesAndColoursEachEmployee()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("jan", "welkom");
				Assert.Contains("Select at least one colleague.", rig.Run("tap Appointments", "tap Colleagues", "tap Show"));
				string plain = rig.Run("tap Ok", "tap Piet Peters", "tap Anna Bakker", "tap Show");
				Assert.Contains("1. 11:00 | 12:00 | Anna Bakker | Planning\n", plain);
				Assert.Contains("3. 09:30 | 11:00 | Piet Peters | Storing webwinkel\n", plain);
				Assert.DoesNotContain("Kees", plain);

				rig.Run("back", "back", "menu Settings", "set Colleague colours on", "tap Save", "tap Appointments", "tap Colleagues");
				Assert.Equal(3, Ticked(rig.Run("menu Select all")));
				Assert.Equal(0, Ticked(rig.Run("menu Deselect all")));
				Assert.Equal(2, Ticked(rig.Run("tap Piet Peters", "tap Kees de Vries")));
				string coloured = rig.Run("tap Show");
				Assert.Contains("09:30 | 11:00 | Piet Peters | Storing webwinkel | bg 200,60,60", coloured);
				Assert.Contains("08:00 | 09:00 | Kees de Vries | Overleg gemeente | bg 60,150,80", coloured);
				Assert.DoesNotContain("Anna", coloured);
				Assert.Contains("All | day | Piet Peters | Vrij | bg 200,60,60", rig.Run("menu Next week"));
			}
		}

		/// <summary>
		/// J24: a saved selection is ticked again by Load after a restart of the app and Show
		/// uses it; after Delete, Load ticks nobody; after a refused list fetch, Load does nothing.
		/// </summary>
		[Fact]
		public void SavedColleagueSelectionSurvivesARestart()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("jan", "welkom");
				rig.Run("tap Appointments", "tap Colleagues", "tap Kees de Vries", "tap Anna Bakker", "menu Selection", "tap Save selection");
				rig.Restart();
				Assert.Equal(0, Ticked(rig.Run("tap Appointments", "tap Colleagues")));
				string loaded = rig.Run("menu Selection", "tap Load selection");
				Assert.Contains("2. Kees de Vries | [x]", loaded);
				Assert.Contains("3. Anna Bakker | [x]", loaded);
				Assert.Equal(2, Ticked(loaded));
				string week = rig.Run("tap Show");
				Assert.Contains("Kees de Vries | Overleg gemeente", week);
				Assert.Contains("Anna Bakker | Planning", week);
				Assert.DoesNotContain("Piet", week);

				rig.Run("back", "tap Colleagues", "menu Selection", "tap Delete selection");
				Assert.Equal(0, Ticked(rig.Run("menu Selection", "tap Load selection")));

				lock (rig.Server.Gate)
					rig.Server.Data.Employees.First(e => e.Id == 42).Authopties["mwagenda"] = 0;
				Assert.Contains("Geen recht op de agenda van collega's", rig.Run("back", "tap Colleagues"));
				Assert.Contains("=== TTMultiEmpScreen ===", rig.Run("tap Ok", "menu Selection", "tap Load selection"));
			}
		}

		/// <summary>J25: a long press or a tap on an appointment opens its details; my own offer booking.</summary>
		[Fact]
		public void AppointmentDetailsByLongPressOrTap()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("jan", "welkom");
				DateTime monday = rig.Server.BaseMonday;
				string first = rig.Run("tap Appointments", "tap My appointments", "hold Weekstart");
				foreach (string row in new[] { "Activity | Overleg", "Date | " + monday.ToShortDateString(), "Time | 09:00 - 10:00",
					"Subject | Weekstart", "Location | Kantoor", "[Book these hours]" })
					Assert.Contains(row, first);
				string second = rig.Run("back", "tap Klantoverleg ACME");
				foreach (string row in new[] { "Activity | Overleg", "Customer | ACME BV", "Project | Klantportaal", "Date | " + monday.AddDays(2).ToShortDateString(),
					"Time | 14:00 - 15:30", "Subject | Klantoverleg ACME", "Location | Utrecht", "Info | Demo nieuwe release" })
					Assert.Contains(row, second);
			}
		}

		/// <summary>
		/// J26: the customer row opens name, address, phone and every contact; the address opens
		/// the map, a phone number the dialler and a mail address the mail app.
		/// </summary>
		[Fact]
		public void CustomerDetailsOpenMapPhoneAndMail()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("jan", "welkom");
				string customer = rig.Run("tap Appointments", "tap My appointments", "tap Klantoverleg ACME", "tap Customer");
				foreach (string row in new[] { "Name | ACME BV", "Address | Stationsplein 1 / 3511 ED Utrecht", "Phone | 030-1234567",
					"Name | Els de Boer", "Phone | 06-12345678", "E-mail | els@acme.example", "Name | Henk Smit", "E-mail | henk@acme.example" })
					Assert.Contains(row, customer);
				Assert.Contains("=== other app: android.intent.action.VIEW ===\ndata: http://maps.google.com/maps?q=Stationsplein+1+3511+ED+Utrecht", rig.Run("tap Stationsplein 1"));
				Assert.Contains("data: tel:0612345678", rig.Run("back", "tap 06-12345678"));
				Assert.Contains("data: mailto:henk@acme.example", rig.Run("back", "tap henk@acme.example"));
				Assert.Contains("=== TTCustomerDetailScreen ===", rig.Run("back"));
			}
		}

		/// <summary>
		/// J27: Book from my own appointment opens the booking form filled from it; Book stores
		/// it on the server, toasts, returns to the details, and the booking list shows it.
		/// </summary>
		[Fact]
		public void BookHoursFromMyAppointment()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("jan", "welkom");
				DateTime wednesday = rig.Server.BaseMonday.AddDays(2);
				string form = rig.Run("tap Appointments", "tap My appointments", "tap Klantoverleg ACME", "tap Book these hours");
				foreach (string row in new[] { "Activity | Overleg", "Project | Klantportaal", "Customer | ACME BV", "Date | " + wednesday.ToShortDateString(),
					"Hours | 01:30", "From | 14:00", "To | 15:30", "Info | Klantoverleg ACME" })
					Assert.Contains(row, form);
				string booked = rig.Run("tap Book");
				Assert.Contains("toast: Hours booked.", booked);
				Assert.Contains("=== TTAppointmentDetailsScreen ===", booked);
				lock (rig.Server.Gate)
				{
					Srv.BookingRecord b = rig.Server.Bookings.Last();
					Assert.Equal(new object[] { 42, 102, 201, 301, "Klantoverleg ACME", wednesday }, new object[] { b.EmpId, b.ActId, b.PrjId, b.CustId, b.Info, b.Date });
					Assert.Equal(new DateTime?[] { wednesday.AddHours(14), wednesday.AddHours(15.5) }, new[] { b.Start, b.End });
				}
				Assert.Contains("Overleg | Klantportaal | ACME BV | Hours: 01:30 (14:00 - 15:30)",
					rig.Run("back", "back", "back", "tap Time registration", "tap Booking list"));
			}
		}

		#endregion

		#region Rules

		/// <summary>
		/// The list asks for the Monday-to-Sunday week around its date (a Sunday late in the
		/// evening still in the week before the next Monday) and puts each appointment under its
		/// day: seven disabled headers, and a tap at a row's position selects that appointment.
		/// </summary>
		[Fact]
		public void WeekRangeAndDaySectionsOfTheAppointmentList()
		{
			using (var rig = new AppRig())
			{
				TTLogonHelper.LogOnLorbeZo();
				DateTime monday = rig.Server.BaseMonday, sunday = monday.AddDays(6).AddHours(23);
				Func<DateTime, List<TTGetAppointmentResultItem>> week = d => TTWebserviceCallHelper.GetAppointmentList(
					new TTAppointmentCallParameters { empString = "42", functionId = 123, currDate = d }).appointmentItems;
				Assert.Equal(new[] { 7001, 7002, 7003 }, week(monday).Select(a => a.appointmentID));
				Assert.Equal(new[] { 7001, 7002, 7003 }, week(sunday).Select(a => a.appointmentID));
				Assert.Equal(new[] { 7005 }, week(monday.AddDays(7)).Select(a => a.appointmentID));
				Assert.Equal(new[] { 7004 }, week(monday.AddDays(-1)).Select(a => a.appointmentID));

				var items = week(sunday).Concat(week(monday.AddDays(7))).Select(a => new TTAppointmentListData
				{
					appointmentID = a.appointmentID, allDay = a.allDay, description = a.description,
					fromTime = TTDateHelper.JavaTimeStampToDateTime(a.fromTime), toTime = TTDateHelper.JavaTimeStampToDateTime(a.toTime)
				}).ToList();
				var tapped = new List<int>();
				items.ForEach(i => i.onClick = d => tapped.Add(d.appointmentID));
				rig.Host.Launch();
				rig.Host.WaitIdle();
				rig.Host.OnUiThread(() =>
				{
					var adapter = new TTAppointmentListScreen.TTAppointmentListAdapter(rig.Host.FrontActivity, items, sunday, false);
					Assert.Equal(7 + 3, adapter.Count);
					Assert.Equal(new[] { 0, 2, 3, 5, 6, 8, 9 }, Enumerable.Range(0, adapter.Count).Where(p => !adapter.IsEnabled(p)));
					var list = new TTAppointmentListScreen.TTAppointmentListDelegate(adapter);
					foreach (int p in new[] { 1, 4, 7 }) list.OnItemClick(null, null, p, p);
					return 0;
				});
				Assert.Equal(new[] { 7001, 7002, 7003 }, tapped);
			}
		}

		/// <summary>
		/// The saved colleague selection: Save writes the ids in the order chosen, each followed
		/// by a comma; Load ticks the stored ids it finds and skips unknown ones; Delete stores
		/// "-1", which ticks nobody.
		/// </summary>
		[Fact]
		public void SavedSelectionIsIdsWithCommasOrMinusOne()
		{
			using (var rig = new AppRig())
			{
				TTStorageHelper.SaveToStorage("45,99,", "multiEmpSelection");
				rig.Host.Launch();
				Func<string, string> act = command =>
				{
					if (command.StartsWith("menu ")) rig.Host.SelectMenu(command.Substring(5));
					else rig.Host.Tap(command);
					rig.Host.WaitIdle();
					return rig.Host.Screen();
				};
				rig.Host.WaitIdle();
				act("Appointments");
				act("Colleagues");
				act("menu Selection");
				string loaded = act("Load selection");
				Assert.Contains("3. Anna Bakker | [x]", loaded);
				Assert.Equal(1, Ticked(loaded));

				act("Piet Peters");
				act("menu Selection");
				act("Save selection");
				Assert.Equal("45,43,", TTStorageHelper.GetFromStorage("multiEmpSelection"));
				act("menu Selection");
				act("Delete selection");
				Assert.Equal("-1", TTStorageHelper.GetFromStorage("multiEmpSelection"));
				act("menu Selection");
				Assert.Equal(0, Ticked(act("Load selection")));
				Assert.Empty(rig.Host.Crashes);
			}
		}

		private static string Prompt(DateTime monday)
			=> monday.AddDays(3).Year + "/" + CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(monday.AddDays(3), CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday) + "\n";

		private static int Ticked(string screen) => screen.Split('\n').Count(l => l.EndsWith("| [x]"));

		#endregion
	}
}
