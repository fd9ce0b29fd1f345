extern alias server;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Android.App;
using Xunit;
using Srv = server::VelreVo.Server;
using AuthType = VelreVo.TTStorageHelper.TTBookAuthType;

namespace VelreVo.Tests
{
	/// <summary>
	/// Time registration: clocking in and out, booking hours, the week's booking list and its
	/// status, on the device against the web service replacement, and the rules under them.
	/// </summary>
	public class TimeRegistrationTests
	{
		#region Jobs on the device

		/// <summary>
		/// J9/J10: clock in and out each ask first (No records nothing), the server records them
		/// and the success toast shows; clocking out twice gives the server's refusal in an alert
		/// titled after the button, with no toast; so does a reply that is no JSON, for each.
		/// </summary>
		[Fact]
		public void ClockInAndOutAfterConfirming()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("jan", "welkom");
				Assert.Contains("Do you want to sign in?", rig.Run("tap Time registration", "tap Sign in"));
				rig.Run("tap No");
				Assert.Contains("toast: Signed in.", rig.Run("tap Sign in", "tap Yes"));
				Assert.Contains("toast: Signed off.", rig.Run("tap Sign off", "tap Yes"));
				string screen = rig.Run("tap Sign off", "tap Yes");
				Assert.Contains("--- dialog: Sign off ---", screen);
				Assert.DoesNotContain("toast", screen);
				lock (rig.Server.Gate)
					Assert.Equal(new[] { true, false }, rig.Server.Signs.Where(s => s.EmpId == 42).Select(s => s.In));
				using (AnswerWithAPage(rig))
				{
					screen = rig.Run("tap Ok", "tap Sign in", "tap Yes");
					Assert.Contains("--- dialog: Sign in ---", screen);
					Assert.DoesNotContain("toast", screen);
					screen = rig.Run("tap Ok", "tap Sign off", "tap Yes");
					Assert.Contains("--- dialog: Sign off ---", screen);
					Assert.DoesNotContain("toast", screen);
				}
			}
		}

		/// <summary>
		/// J11/J12 with hours and times (jan): Book with nothing chosen gives the incomplete-form
		/// alert; the activity is found through favourites, "more" search and the filtered full
		/// list (which also shows a name with no letter or digit), project and customer from
		/// favourites and the full list; date (after clearing it), hours, billable hours and info
		/// are set; Book stores it, toasts and closes the screen. Typing a filter in a full list
		/// that never filled (a name the server left null) does nothing.
		/// </summary>
		[Fact]
		public void BookHoursThroughTheListHelper()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("jan", "welkom");
				DateTime wednesday = rig.Server.BaseMonday.AddDays(2);
				Assert.Contains("Please fill in all required fields.", rig.Run("tap Time registration", "tap Book hours", "tap Book"));
				Assert.Contains("2. Overleg", rig.Run("tap Ok", "tap Activity"));
				string found = rig.Run("tap More", "type Search... ond");
				Assert.Contains("Ondersteuning", found);
				Assert.DoesNotContain("Overleg", found);
				lock (rig.Server.Gate) rig.Server.Data.Activities.Add(new Srv.ListItem { Id = 106, Name = "---" });
				string full = rig.Run("tap Full list");
				Assert.Contains("Reistijd", full);
				Assert.Contains(". ---", full);
				string filtered = rig.Run("type Filter... ver");
				Assert.Contains("Overleg", filtered);
				Assert.DoesNotContain("Ontwikkeling", filtered);
				rig.Run("tap Overleg", "tap Project", "tap Webwinkel", "tap Customer", "tap More", "tap Full list", "tap Gemeente Zeist");
				rig.Run("hold Date", "tap Yes", "tap Date", "set date1 " + wednesday.ToString("yyyy-MM-dd"), "tap Set");
				rig.Run("tap Hours", "set time1 02:30", "tap Set", "tap Billable hours", "set time1 02:00", "tap Set");
				Assert.Contains("Info | Demo", rig.Run("tap Info", "type edit1 Demo", "tap Done"));
				Assert.Contains("Customer | Gemeente Zeist", rig.Screen);
				string done = rig.Run("tap Book");
				Assert.Contains("toast: Hours booked.", done);
				Assert.Contains("=== TTTimeRegisterScreen ===", done);
				lock (rig.Server.Gate)
				{
					Srv.BookingRecord b = rig.Server.Bookings.Single(x => x.Info == "Demo");
					Assert.Equal(new[] { 42, 102, 202, 303 }, new[] { b.EmpId, b.ActId, b.PrjId, b.CustId });
					Assert.Equal(wednesday, b.Date);
					Assert.Equal(2.5, b.Hours);
					Assert.Equal(2.0, b.Facturen);
					Assert.Null(b.Start);
				}
				lock (rig.Server.Gate) rig.Server.Data.Activities.Add(new Srv.ListItem { Id = 107, Name = null });
				rig.Run("tap Book hours", "tap Activity", "tap More", "tap Full list", "type Filter... ver");
			}
		}

		/// <summary>
		/// J13: the week's list has seven day headers with day totals, each booking's row (3.999
		/// hours shown as 04:00) and the week total and status in the prompt; previous/next week
		/// by menu and by swipe.
		/// </summary>
		[Fact]
		public void WeekListShowsDaysTotalsAndStatusAndTurnsWeeks()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("jan", "welkom");
				DateTime monday = rig.Server.BaseMonday;
				lock (rig.Server.Gate) rig.Server.Bookings.Single(b => b.Id == 9004).Hours = 3.999;
				string week = rig.Run("tap Time registration", "tap Booking list");
				Assert.Contains("(6:15, editing)", week);
				Assert.Contains("-- Mon " + monday.ToShortDateString() + " (6:15) --", week);
				Assert.Contains("1. Ontwikkeling | Klantportaal | ACME BV | Hours: 04:00", week);
				Assert.Contains("2. Overleg | Webwinkel | Hours: 02:15 (13:00 - 15:15)", week);
				Assert.Contains("8. -- Sun " + monday.AddDays(6).ToShortDateString(), week);

				string last = rig.Run("menu Previous week");
				Assert.Contains("(19:00, submitted)", last);
				Assert.Contains("-- Tue " + monday.AddDays(-6).ToShortDateString() + " (3:30) --", last);
				Assert.Contains("3. Overleg | Hours: 03:30 (09:00 - 12:30)", last);
				Assert.Contains("(6:15, editing)", rig.Run("swipe left"));
				Assert.Contains("(19:00, submitted)", rig.Run("swipe right"));
				Assert.Contains("(6:15, editing)", rig.Run("menu Next week"));
				Assert.Contains("(new)", rig.Run("menu Next week"));
			}
		}

		/// <summary>
		/// J14 with hours only (kees): Add in the list's menu opens a booking on the shown week's
		/// Monday (Cancel returns); a missing customer/activity and then missing hours each give the
		/// incomplete-form alert; the booking lands under that Monday with its total.
		/// </summary>
		[Fact]
		public void AddFromTheListBooksHoursOnlyOnTheShownWeek()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("kees", "uren");
				DateTime next = rig.Server.BaseMonday.AddDays(7);
				Assert.Contains("(new)", rig.Run("tap Time registration", "tap Booking list", "menu Next week"));
				Assert.Contains("(new)", rig.Run("menu Add", "tap Cancel"));
				string form = rig.Run("menu Add");
				Assert.Contains("Date | " + next.ToShortDateString(), form);
				Assert.DoesNotContain("Start and end time", form);
				Assert.Contains("Please fill in all required fields.", rig.Run("tap Book"));
				Assert.Contains("Please fill in all required fields.", rig.Run("tap Ok", "tap Customer", "tap Gemeente Zeist", "tap Book"));
				string list = rig.Run("tap Ok", "tap Hours", "set time1 06:45", "tap Set", "tap Book");
				Assert.Contains("toast: Hours booked.", list);
				Assert.Contains("(6:45, editing)", list);
				Assert.Contains("0. -- Mon " + next.ToShortDateString() + " (6:45) --", list);
				Assert.Contains("1. Gemeente Zeist | Hours: 06:45", list);
				lock (rig.Server.Gate)
				{
					Srv.BookingRecord b = rig.Server.Bookings.Single(x => x.EmpId == 44);
					Assert.Equal(next, b.Date);
					Assert.Equal(6.75, b.Hours);
					Assert.Equal(303, b.CustId);
				}
			}
		}

		/// <summary>
		/// J11/J15/J16 with from/to times (piet): a booking made with times shows under its day;
		/// opening it shows each time row once, a cleared date is picked again within the week,
		/// an edited time is saved; Delete asks first, then the booking is gone from the list and
		/// the server. Booking or saving with the date and from time cleared gives the
		/// incomplete-form alert.
		/// </summary>
		[Fact]
		public void ChronologyBookingIsEditedAndDeleted()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("piet", "geheim");
				DateTime thursday = rig.Server.BaseMonday.AddDays(3);
				rig.Run("tap Time registration", "tap Book hours", "tap Project", "tap Webwinkel");
				Assert.Contains("Please fill in all required fields.", rig.Run("hold Date", "tap Yes", "tap Book"));
				rig.Run("tap Ok", "tap Date", "set date1 " + thursday.ToString("yyyy-MM-dd"), "tap Set");
				rig.Run("tap From", "set time1 08:00", "tap Set", "tap To", "set time1 09:30", "tap Set");
				Assert.Contains("toast: Hours booked.", rig.Run("tap Book"));
				string list = rig.Run("tap Booking list");
				Assert.Contains("(3:00, editing)", list);
				Assert.Contains("-- Thu " + thursday.ToShortDateString() + " (1:30) --", list);
				Assert.Contains("Webwinkel | Hours: 01:30 (08:00 - 09:30)", list);

				string form = rig.Run("tap 08:00");
				Assert.Single(form.Split('\n'), l => l.Contains(". From"));
				Assert.Contains("[Save] [Delete]", form);
				Assert.Contains("Please fill in all required fields.", rig.Run("hold Date", "tap Yes", "hold From", "tap Yes", "tap Save"));
				rig.Run("tap Ok", "back", "tap 08:00", "hold Date", "tap Yes", "tap Date", "set date1 " + thursday.ToString("yyyy-MM-dd"), "tap Set");
				list = rig.Run("tap From", "set time1 07:30", "tap Set", "tap Save");
				Assert.Contains("toast: Hours booked.", list);
				Assert.Contains("Webwinkel | Hours: 02:00 (07:30 - 09:30)", list);
				lock (rig.Server.Gate)
					Assert.Equal(thursday.AddHours(7.5), rig.Server.Bookings.Single(x => x.EmpId == 43 && x.Date == thursday).Start);

				Assert.Contains("Do you want to delete this booking?", rig.Run("tap 07:30", "tap Delete"));
				list = rig.Run("tap Yes");
				Assert.Contains("(1:30, editing)", list);
				Assert.Contains("-- Thu " + thursday.ToShortDateString() + "  --", list);
				Assert.DoesNotContain("07:30", list);
				lock (rig.Server.Gate)
					Assert.DoesNotContain(rig.Server.Bookings, x => x.EmpId == 43 && x.Date == thursday);
			}
		}

		/// <summary>
		/// J17: the week options submit the week (read-only bookings, no Add) and reopen it, the
		/// server's status follows; a new week gets the empty-week message; a refused change
		/// shows the server's message titled "Week status", and so does a reply that is no JSON,
		/// which keeps the status; a week whose list failed to load offers no status change.
		/// </summary>
		[Fact]
		public void SubmitAndReopenTheWeek()
		{
			using (var rig = new Rig())
			{
				rig.SetUp("jan", "welkom");
				Func<int> status = () => { lock (rig.Server.Gate) return rig.Server.Weeks.Single(w => w.EmpId == 42 && w.Week == 0).Status; };
				Assert.Contains("0. Submit week", rig.Run("tap Time registration", "tap Booking list", "tap Week options"));
				Assert.Contains("(6:15, submitted)", rig.Run("tap Submit week"));
				Assert.Equal(1, status());
				Assert.DoesNotContain("* Add", rig.Run("menu"));
				string form = rig.Run("tap 04:00");
				Assert.Contains("-- Hours | 04:00 --", form);
				Assert.DoesNotContain("[Save]", form);
				Assert.Contains("0. Reopen week for editing", rig.Run("back", "tap Week options"));
				Assert.Contains("(6:15, editing)", rig.Run("tap Reopen week for editing"));
				Assert.Equal(0, status());
				Assert.Contains("* Add", rig.Run("menu"));

				Assert.Contains("The status of this week cannot be changed.", rig.Run("menu Next week", "tap Week options"));
				rig.Run("back", "menu Previous week");
				lock (rig.Server.Gate) rig.Server.Bookings.RemoveAll(b => b.EmpId == 42 && b.Day >= 0 && b.Day < 7);
				Assert.Contains("--- dialog: Week status ---", rig.Run("tap Week options", "tap Submit week"));
				Assert.Equal(0, status());
				using (AnswerWithAPage(rig))
				{
					string failed = rig.Run("tap Ok", "tap Week options", "tap Submit week");
					Assert.Contains("--- dialog: Week status ---", failed);
					Assert.Contains(", editing)", failed);
					Assert.Contains("The status of this week cannot be changed.", rig.Run("tap Ok", "menu Previous week", "tap Ok", "tap Week options"));
				}
			}
		}

		/// <summary>
		/// Stops the web service replacement and answers every call on its address with a page
		/// that is no JSON, as another web server or a proxy would.
		/// </summary>
		static IDisposable AnswerWithAPage(Rig rig)
		{
			rig.Server.Stop();
			var page = new HttpListener();
			page.Prefixes.Add("http://" + rig.Address + "/");
			page.Start();
			new Thread(() =>
			{
				try { for (;;) { HttpListenerResponse r = page.GetContext().Response; r.OutputStream.Write(Encoding.UTF8.GetBytes("Service unavailable")); r.Close(); } }
				catch (Exception) { }
			}) { IsBackground = true }.Start();
			return page;
		}

		#endregion

		#region Rules the jobs rest on

		/// <summary>
		/// CallBookHours sends what the booking method asks for: hours only (Hours), from/to
		/// times only (Chronology), hours and/or times (All); billable hours as decimals; the info
		/// escaped as URL data, so it is stored whole; and
		/// refuses, before calling the server, a booking without activity/project/customer,
		/// without hours (Hours, also when editing), without a from time (Chronology) or
		/// without either (All).
		/// </summary>
		[Fact]
		public void BookHoursSendsWhatTheBookingMethodAsks()
		{
			AuthType before = TTStorageHelper.authorizeBookType;
			try
			{
				using (var rig = new AppRig())
				{
					TTLogonHelper.LogOnLorbeZo();
					var urls = new List<string>();
					rig.Server.Log = u => { lock (urls) urls.Add(u.Substring(0, u.IndexOf(" -> "))); };
					DateTime day = rig.Server.BaseMonday.AddDays(9);
					Func<AuthType, TTBookHourCallParameters, string> book = (type, prms) =>
					{
						TTStorageHelper.authorizeBookType = type;
						prms.bookDate = day.ToShortDateString();
						lock (urls) urls.Clear();
						TTWebserviceCallHelper.CallBookHours(prms);
						lock (urls) return urls.Single(u => u.StartsWith("/ttbookhours"));
					};
					Func<int, long> at = minutes => new DateTimeOffset(day.AddMinutes(minutes)).ToUnixTimeMilliseconds();
					string dayMs = "&bookdate=" + at(0);

					string url = book(AuthType.Hours, new TTBookHourCallParameters { actId = "101", hours = "7:30", fromTime = "09:00", toTime = "10:00" });
					Assert.StartsWith("/ttbookhours?empid=42&actid=101" + dayMs + "&BookHours=7.5&factureerbaar=0&token=", url);
					url = book(AuthType.Chronology, new TTBookHourCallParameters { prjId = "201", hours = "3:00", fromTime = "09:15", toTime = "10:45", factHours = "1:30" });
					Assert.StartsWith("/ttbookhours?empid=42&actid=" + dayMs + "&fromtime=" + at(555) + "&totime=" + at(645) + "&prjid=201&factureerbaar=1&facturen=1.5&", url);
					url = book(AuthType.All, new TTBookHourCallParameters { custId = "301", hours = "2:15", fromTime = "13:00", toTime = "14:00", info = "Q&A sessie #12" });
					Assert.StartsWith("/ttbookhours?empid=42&actid=" + dayMs + "&BookHours=2.25&info=Q%26A%20sessie%20%2312&custid=301&factureerbaar=0&", url);
					url = book(AuthType.All, new TTBookHourCallParameters { actId = "102", fromTime = "13:00", toTime = "15:00", factHours = "00:00", TimeOpen = true });
					Assert.StartsWith("/ttbookhours?empid=42&actid=102" + dayMs + "&fromtime=" + at(780) + "&totime=" + at(900) + "&factureerbaar=0&", url);
					lock (rig.Server.Gate)
					{
						Assert.Equal(new[] { 7.5, 1.5, 2.25, 2.0 }, rig.Server.Bookings.Where(b => b.Date == day).Select(b => b.Hours));
						Assert.Contains(rig.Server.Bookings, b => b.Info == "Q&A sessie #12");
					}

					var missing = new (AuthType, TTBookHourCallParameters, string)[]
					{
						(AuthType.All, new TTBookHourCallParameters { hours = "1:00" }, "actcustproj"),
						(AuthType.Hours, new TTBookHourCallParameters { actId = "101", fromTime = "09:00", toTime = "10:00" }, "Hours"),
						(AuthType.Chronology, new TTBookHourCallParameters { actId = "101", hours = "1:00", toTime = "10:00" }, "FromTime"),
						(AuthType.All, new TTBookHourCallParameters { actId = "101", toTime = "10:00", TimeOpen = true }, "HoursFromTime"),
					};
					foreach (var (type, prms, what) in missing)
					{
						lock (urls) urls.Clear();
						Assert.Equal(what, Assert.Throws<TTValueMissingException>(() => book(type, prms)).Message);
						lock (urls) Assert.DoesNotContain(urls, u => u.StartsWith("/ttbookhours"));
					}
					TTStorageHelper.authorizeBookType = AuthType.Hours;
					var edit = new TTBookHourCallParameters { actId = "101", bookDate = day.ToShortDateString(), bookId = "9001", weekId = "5001" };
					Assert.Equal("Hours", Assert.Throws<TTValueMissingException>(() => TTWebserviceCallHelper.EditHourCall(edit)).Message);
				}
			}
			finally { TTStorageHelper.authorizeBookType = before; }
		}

		/// <summary>
		/// The booking list asks the server for Monday to Sunday of the shown day's week (a
		/// Sunday belongs to the week before), and its adapter puts each booking under its
		/// weekday by the booking date (also one without times, fromdatetime 0), drops one of
		/// another week, and totals the days and the week.
		/// </summary>
		[Fact]
		public void BookingListCoversItsWeekAndPlacesEachBookingOnItsDay()
		{
			using (var rig = new AppRig())
			{
				TTLogonHelper.LogOnLorbeZo();
				var urls = new List<string>();
				rig.Server.Log = u => { lock (urls) urls.Add(u); };
				DateTime monday = rig.Server.BaseMonday.AddDays(-7), sunday = monday.AddDays(6).AddHours(18);
				Func<DateTime, long> ms = d => new DateTimeOffset(d).ToUnixTimeMilliseconds();

				TTGetBookingListResult reply = TTWebserviceCallHelper.GetBookingListCall(sunday);
				lock (urls) Assert.Contains(urls, u => u.StartsWith("/ttgetbookinglist?empid=42&fromdate=" + ms(monday) + "&todate=" + ms(monday.AddDays(6)) + "&"));
				Assert.Equal(new[] { 9001, 9002, 9003 }, reply.Bookings.Select(b => b.BookID));
				Assert.NotEqual(0, reply.WeekID);

				reply.Bookings.Add(new Booking { BookID = 1, BookDate = ms(monday.AddDays(4)), Hours = 1.25f });
				reply.Bookings.Add(new Booking { BookID = 2, BookDate = ms(monday.AddDays(7)), Hours = 2f });
				var data = reply.Bookings.Select(b => new TTBookingListData { boeking = b }).ToList();
				var adapter = rig.Host.OnUiThread(() => new TTBookingListScreen.TTBookingListAdapter(new Activity(), data, sunday));

				Assert.Equal(new[] { 1, 1, 1, 0, 1, 0, 0 }, adapter.GetSections().Values.Select(s => s.Count));
				Assert.Equal(11, adapter.Count);
				string[] headers = adapter.GetSections().Keys.ToArray();
				Assert.Equal("Mon " + monday.ToShortDateString() + " (8:00)", headers[0]);
				Assert.Equal("Wed " + monday.AddDays(2).ToShortDateString() + " (7:30)", headers[2]);
				Assert.Equal("Thu " + monday.AddDays(3).ToShortDateString() + " ", headers[3]);
				Assert.Equal("Fri " + monday.AddDays(4).ToShortDateString() + " (1:15)", headers[4]);
				Assert.Equal("20:15", adapter.TimeStringTotalForWeek(sunday));
			}
		}

		/// <summary>
		/// TTDateHelper: local time to epoch ms and back (winter, summer, midnight); "H:mm" to
		/// decimal hours and back for every minute of the day, as the hour pickers store and the
		/// list shows them; a text without a colon is refused; zero shown empty on request; the
		/// week runs Monday to Sunday.
		/// </summary>
		[Fact]
		public void DateHelperConvertsMillisAndHourTexts()
		{
			foreach (DateTime d in new[] { new DateTime(2026, 1, 5, 9, 30, 0), new DateTime(2026, 7, 15, 23, 45, 0), new DateTime(2026, 10, 25) })
			{
				long ms = TTDateHelper.DateTimeToMilis(d);
				Assert.Equal(new DateTimeOffset(d).ToUnixTimeMilliseconds(), ms);
				Assert.Equal(d, TTDateHelper.JavaTimeStampToDateTime(ms));
			}
			Assert.Equal(8.5f, TTDateHelper.TTTimeStringToDecFloat("08:30"));
			Assert.Equal(7.75f, TTDateHelper.TTTimeStringToDecFloat("7:45"));
			for (int m = 0; m < 24 * 60; m++)
			{
				string text = (m / 60).ToString("00") + ":" + (m % 60).ToString("00");
				Assert.Equal(text, TTDateHelper.DecFloatToTTTimeString(TTDateHelper.TTTimeStringToDecFloat((m / 60) + ":" + (m % 60).ToString("00"))));
			}
			Assert.Throws<FormatException>(() => TTDateHelper.TTTimeStringToDecFloat(""));
			Assert.Throws<FormatException>(() => TTDateHelper.TTTimeStringToDecFloat("8"));
			Assert.Equal("", TTDateHelper.DecFloatToTTTimeString(0f, true));
			Assert.Equal("00:00", TTDateHelper.DecFloatToTTTimeString(0f, false));
			Assert.Equal("12:30", TTDateHelper.DecFloatToTTTimeString(12.5f, true));
			Assert.Equal(new DateTime(2026, 12, 7), TTDateHelper.GetFirstDayOfWeek(new DateTime(2026, 12, 13, 22, 0, 0)));
			Assert.Equal(new DateTime(2026, 12, 13), TTDateHelper.GetLastDayOfWeek(new DateTime(2026, 12, 7)));
		}

		#endregion
	}
}
