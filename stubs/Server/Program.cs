// Stand-in for the time-registration web service: every endpoint the VelreVo client calls, state in memory, seeded from data.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading;
using Args = System.Collections.Generic.Dictionary<string, string>;

namespace VelreVo.Server
{
    #region Data

    /// <summary>The seed file. "day" counts days after <see cref="TTServer.BaseMonday"/>, "week" weeks after it.</summary>
    public class SeedData
    {
        public int Version = 70300;
        public List<Employee> Employees = new();
        public List<ListItem> Activities = new(), Projects = new(), LeaveMethods = new(), BalanceRules = new();
        public List<Customer> Customers = new();
        public List<LeaveType> LeaveTypes = new();
        public List<Appointment> Appointments = new();
        public List<BookingRecord> Bookings = new();
        public List<WeekRecord> Weeks = new();
    }

    public class ListItem { public int Id; public string Name = ""; }

    public class Employee
    {
        public int Id, Urenmethode = 2, Dimensievolgorde, Verlofaanvraag;
        public string Username = "", Password = "", Name = "", Backcolor = "255,255,255", Forecolor = "0,0,0";
        public Dictionary<string, int> Authopties = new(), Toonboekopties = new();
        /// <summary>Favourite ids per reply key: "activities", "projects", "customers".</summary>
        public Dictionary<string, List<int>> Favorites = new();
        public bool Right(string name) => Authopties.TryGetValue(name, out int v) && v != 0;
    }

    public class Contact { public string Contactnaam = "", Contacttelefoon = "", Contactmail = ""; }

    public class Customer : ListItem
    {
        public string Adres = "", Postcode = "", Plaats = "", Telefoon = "";
        public List<Contact> Contacts = new();
    }

    /// <summary>A leave type (an activity with actType 1): its balance type, rule ids and whether a mail is offered.</summary>
    public class LeaveType : ListItem { public int Balancetype; public List<int> Rules = new(); public bool Mail; }

    public class Appointment
    {
        public int Id, EmpId, Day, Allday, ActId, PrjId, CustId;
        public string From = "", To = "", Subject = "", Location = "", Info = "";
        [JsonIgnore] public DateTime Start, End;
    }

    /// <summary>A stored booking. From/To are the seed's HH:mm texts; Start/End the actual times (null = hours only).</summary>
    public class BookingRecord
    {
        public int Id, EmpId, WeekId, ActId, PrjId, CustId, Day;
        public double Hours, Facturen;
        public string From = "", To = "", Info = "";
        [JsonIgnore] public DateTime Date;
        [JsonIgnore] public DateTime? Start, End;
    }

    /// <summary>One employee's week (Monday local date) and its status (0 editing, 1/2 submitted, ...).</summary>
    public class WeekRecord { public int Id, EmpId, Week, Status; [JsonIgnore] public DateTime Monday; }

    public class SignRecord { public int EmpId; public bool In; public DateTime Time; }

    public class LeaveRecord
    {
        public int Id, EmpId, ActId, Method, Option;
        public int? Days, Perc;
        public DateTime From, To;
        public TimeSpan? FromTime, ToTime, Hours;
        public string Info = "";
        public List<int> BalanceIds = new();
    }

    #endregion

    /// <summary>
    /// The web service on http://127.0.0.1:PORT/: routes on the last path segment (any case), answers HTTP 200 with a
    /// JSON object carrying "success" (1, 0 with "errormessage", -1 for an unknown token). Requests are served one at a
    /// time on a background thread, under <see cref="Gate"/>.
    /// </summary>
    public class TTServer : IDisposable
    {
        #region State

        static readonly JsonSerializerOptions In = new() { PropertyNameCaseInsensitive = true, IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        static readonly JsonSerializerOptions Out = new() { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly string[] AuthKeys = { "boekuren", "aanmelden", "afmelden", "persagenda", "mwagenda" }, ShowKeys = { "proj", "fact", "cust" };

        HttpListener listener;
        Thread thread;
        int nextWeekId, nextBookId, nextLeaveId;

        /// <summary>Lock held while a request is handled; take it when touching state from another thread.</summary>
        public readonly object Gate = new();
        public Action<string> Log;
        public int Port { get; private set; }
        /// <summary>Monday 00:00 (local) of the week the data was loaded in; seed days count from here.</summary>
        public DateTime BaseMonday { get; private set; }
        public SeedData Data { get; private set; }
        public List<BookingRecord> Bookings => Data.Bookings;
        public List<WeekRecord> Weeks => Data.Weeks;
        public List<SignRecord> Signs { get; } = new();
        public List<LeaveRecord> LeaveRequests { get; } = new();
        /// <summary>Issued tokens and their employee id.</summary>
        public Dictionary<long, int> Sessions { get; } = new();
        public static string DefaultDataFile => Path.Combine(AppContext.BaseDirectory, "data.json");

        #endregion

        #region Lifetime

        /// <summary>Loads the data file (default: data.json beside the assembly) and listens; port 0 picks a free one.</summary>
        public int Start(int port = 5080, string dataFile = null)
        {
            Load(dataFile ?? DefaultDataFile);
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = "TTServer" };
            thread.Start(listener);
            return port;
        }

        public void Stop()
        {
            listener?.Close();
            thread?.Join(2000);
            listener = null;
            thread = null;
        }

        public void Dispose() => Stop();

        /// <summary>Forgets every token, so the next call answers success -1 and the client logs on again.</summary>
        public void ExpireSessions() { lock (Gate) Sessions.Clear(); }

        void Load(string file)
        {
            Data = JsonSerializer.Deserialize<SeedData>(File.ReadAllText(file), In);
            BaseMonday = Monday(DateTime.Today);
            nextWeekId = 5001; nextLeaveId = 1;
            nextBookId = Data.Bookings.Select(b => b.Id + 1).DefaultIfEmpty(9001).Max();
            foreach (Employee e in Data.Employees)
            {
                foreach (string k in AuthKeys) e.Authopties.TryAdd(k, 0);
                foreach (string k in ShowKeys) e.Toonboekopties.TryAdd(k, 0);
            }
            foreach (Appointment a in Data.Appointments)
            {
                DateTime d = BaseMonday.AddDays(a.Day);
                a.Start = a.Allday == 1 ? d : d + Time(a.From);
                a.End = a.Allday == 1 ? d.AddDays(1) : d + Time(a.To);
            }
            foreach (WeekRecord w in Data.Weeks) { w.Id = nextWeekId++; w.Monday = BaseMonday.AddDays(7 * w.Week); }
            foreach (BookingRecord b in Data.Bookings)
            {
                b.Date = BaseMonday.AddDays(b.Day);
                if (b.From != "") { b.Start = b.Date + Time(b.From); b.End = b.Date + Time(b.To); }
                if (b.Hours == 0 && b.Start != null) b.Hours = (b.End - b.Start).Value.TotalHours;
                b.WeekId = Week(b.EmpId, b.Date, true).Id;
            }
            Sessions.Clear(); Signs.Clear(); LeaveRequests.Clear();
        }

        #endregion

        #region Transport

        void Serve(object state)
        {
            var l = (HttpListener)state;
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); } catch { return; }
                string url = ctx.Request.RawUrl, form = new StreamReader(ctx.Request.InputStream).ReadToEnd(), body;
                try { lock (Gate) body = Handle(url, form); }
                catch (Exception ex) { body = Fail("Serverfout: " + ex.Message); }
                Log?.Invoke(url + " -> " + (body.Length > 300 ? body.Substring(0, 300) + "..." : body));
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                try
                {
                    ctx.Response.StatusCode = 200;
                    ctx.Response.ContentType = body.StartsWith("<h1>") ? "text/html" : "application/json; charset=utf-8";
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { }
            }
        }

        /// <summary>Answers one request line (path and raw query) and its form body (TTLogin's username and password) with the reply body.</summary>
        private string Handle(string rawUrl, string form)
        {
            int q = rawUrl.IndexOf('?');
            string path = (q < 0 ? rawUrl : rawUrl.Substring(0, q)).TrimEnd('/');
            string name = path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();
            // Query, then form: split on '&', then at the first '='; percent-decode as UTF-8 but keep '+'; the last occurrence wins.
            var p = new Args(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in ((q < 0 ? "" : rawUrl.Substring(q + 1)) + "&" + form).Split('&'))
            {
                if (pair == "") continue;
                int eq = pair.IndexOf('=');
                p[Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }

            if (name == "ttgetversion") return Ok(new { version = Data.Version });
            if (name == "ttlogin") return Login(p);
            Func<Employee, Args, string> route = name switch
            {
                "ttgetempconfig" => EmpConfig,
                "ttgetlist" => GetList,
                "ttgetleavemethodlist" => (e, a) => Ok(new { verlofmethoden = Data.LeaveMethods.Select(Item) }),
                "ttgetbalancelist" => Balance,
                "ttbookleave" => BookLeave,
                "ttbookhours" => BookHours,
                "ttsetbookingdetails" => EditBooking,
                "ttdeletebooking" => DeleteBooking,
                "ttgetbookinglist" => BookingList,
                "ttgetbookingdetails" => BookingDetails,
                "ttgetweekstatus" => GetWeekStatus,
                "ttsetweekstatus" => SetWeekStatus,
                "ttsignin" => (e, a) => Sign(e, true),
                "ttsignout" => (e, a) => Sign(e, false),
                "ttgetemplist" => EmpList,
                "ttgetappointmentlist" => AppointmentList,
                "ttgetappointmentdetails" => AppointmentDetails,
                "ttgetcustdetails" => CustDetails,
                _ => null
            };
            if (route == null) return "<h1>Not Found</h1>";
            // A missing token (e.g. cut off by a '#' in user text) gets 0, not -1, or the client would loop.
            if (S(p, "token") == "") return Fail("Geen sessie: token ontbreekt");
            if (!long.TryParse(S(p, "token"), out long token) || !Sessions.TryGetValue(token, out int empId))
                return "{\"success\":-1,\"errormessage\":\"Sessie verlopen\"}";
            return route(Data.Employees.First(x => x.Id == empId), p);
        }

        static string Ok(object body = null)
        {
            JsonObject o = body == null ? new JsonObject() : JsonSerializer.SerializeToNode(body, Out).AsObject();
            o.Insert(0, "success", 1);
            return o.ToJsonString(Out);
        }

        static string Fail(string message) => new JsonObject { ["success"] = 0, ["errormessage"] = message }.ToJsonString(Out);

        #endregion

        #region Helpers

        static string S(Args p, string k) => p.TryGetValue(k, out string v) ? v : "";
        static int I(Args p, string k) => int.TryParse(S(p, k), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;
        static long L(Args p, string k) => long.TryParse(S(p, k), NumberStyles.Integer, CultureInfo.InvariantCulture, out long v) ? v : -1;
        static double? D(Args p, string k) => double.TryParse(S(p, k), NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : null;
        static TimeSpan Time(string hhmm) => TimeSpan.ParseExact(hhmm, "h\\:mm", CultureInfo.InvariantCulture);
        static double Minutes(double hours) => Math.Round(hours * 60) / 60;
        static object Item(ListItem x) => new { id = x.Id, name = x.Name };
        static string NameOf(IEnumerable<ListItem> list, int id) => list.FirstOrDefault(x => x.Id == id)?.Name ?? "";

        /// <summary>Epoch ms (UTC) to local time, as the client's JavaTimeStampToDateTime does.</summary>
        public static DateTime ToLocal(long ms) => DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime;
        /// <summary>Local time to epoch ms, as the client's DateTimeToMilis does.</summary>
        public static long ToMs(DateTime local) => new DateTimeOffset(DateTime.SpecifyKind(local, DateTimeKind.Unspecified), TimeZoneInfo.Local.GetUtcOffset(local)).ToUnixTimeMilliseconds();
        public static DateTime Monday(DateTime d) => d.Date.AddDays(-(((int)d.DayOfWeek + 6) % 7));

        WeekRecord Week(int empId, DateTime day, bool create)
        {
            DateTime mon = Monday(day);
            WeekRecord w = Weeks.FirstOrDefault(x => x.EmpId == empId && x.Monday == mon);
            if (w == null && create)
                Weeks.Add(w = new WeekRecord { Id = nextWeekId++, EmpId = empId, Monday = mon, Week = (mon - BaseMonday).Days / 7 });
            return w;
        }

        #endregion

        #region Logon and lists

        string Login(Args p)
        {
            if (I(p, "ver") < 70300) return Fail("Deze versie van de app wordt niet meer ondersteund");
            if (I(p, "module") != 17) return Fail("Deze module is niet beschikbaar");
            Employee e = Data.Employees.FirstOrDefault(x => string.Equals(x.Username, S(p, "username"), StringComparison.OrdinalIgnoreCase));
            string hex = S(p, "password"), plain = null;
            try { if (hex.Length >= 64 && hex.Length % 32 == 0) plain = TTCryptHelper.Decrypt(hex); } catch (Exception) { }
            if (e == null || plain != Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(e.Password)))
                return Fail("Gebruikersnaam of wachtwoord onjuist");
            long token = Random.Shared.NextInt64(1, 1L << 53);
            Sessions[token] = e.Id;
            return Ok(new { empid = e.Id, token });
        }

        string EmpConfig(Employee e, Args p) => Ok(new
        {
            urenmethode = e.Urenmethode,
            dimensievolgorde = e.Dimensievolgorde,
            authopties = new[] { e.Authopties },
            verlofaanvraag = e.Verlofaanvraag,
            toonboekopties = new[] { e.Toonboekopties }
        });

        /// <summary>actType=1: leave types; else ListType 1/2/3, the user's favourites when favorites=1, then SearchText.</summary>
        string GetList(Employee e, Args p)
        {
            if (S(p, "actType") == "1") return Ok(new { activities = Data.LeaveTypes.Select(Item) });
            int type = I(p, "ListType");
            string key = type switch { 1 => "activities", 2 => "projects", 3 => "customers", _ => null };
            if (key == null) return Fail("Onbekend lijsttype");
            IEnumerable<ListItem> all = type == 1 ? Data.Activities : type == 2 ? Data.Projects : Data.Customers;
            if (S(p, "favorites") == "1")
            {
                List<int> fav = e.Favorites.GetValueOrDefault(key) ?? new List<int>();
                all = all.Where(x => fav.Contains(x.Id));
            }
            string text = S(p, "SearchText").Trim();
            if (text != "") all = all.Where(x => x.Name.Contains(text, StringComparison.OrdinalIgnoreCase));
            return Ok(new Dictionary<string, object> { [key] = all.Select(Item) });
        }

        string EmpList(Employee e, Args p)
        {
            if (!e.Right("mwagenda")) return Fail("Geen recht op de agenda van collega's");
            return Ok(new { medewerkers = Data.Employees.Where(x => x.Id != e.Id).Select(x => new { id = x.Id, name = x.Name }) });
        }

        #endregion

        #region Leave

        string Balance(Employee e, Args p)
        {
            LeaveType t = Data.LeaveTypes.FirstOrDefault(x => x.Id == I(p, "actid"));
            if (t == null) return Fail("Onbekende verlofsoort");
            return Ok(new { balancetype = t.Balancetype, balancerules = Data.BalanceRules.Where(r => t.Rules.Contains(r.Id)).Select(Item) });
        }

        string BookLeave(Employee e, Args p)
        {
            if (e.Verlofaanvraag == 0) return Fail("Geen recht op verlofaanvragen");
            LeaveType t = Data.LeaveTypes.FirstOrDefault(x => x.Id == I(p, "actid"));
            ListItem m = Data.LeaveMethods.FirstOrDefault(x => x.Id == I(p, "method"));
            long from = L(p, "fromdate"), to = L(p, "todate");
            if (t == null) return Fail("Onbekende verlofsoort");
            if (m == null) return Fail("Onbekende verlofmethode");
            if (from < 0 || to < from) return Fail("Ongeldige periode");
            var r = new LeaveRecord
            {
                Id = nextLeaveId, EmpId = e.Id, ActId = t.Id, Method = m.Id, From = ToLocal(from).Date, To = ToLocal(to).Date,
                Info = S(p, "info"), Option = I(p, "option"), Days = p.ContainsKey("days") ? I(p, "days") : null
            };
            if (m.Id == 2)
            {
                // Only the time of day counts: the client puts today's date on these.
                long a = L(p, "fromtime"), b = L(p, "totime");
                if (a < 0 || b < 0 || ToLocal(b).TimeOfDay <= ToLocal(a).TimeOfDay) return Fail("Geef een begin- en eindtijd op");
                r.FromTime = ToLocal(a).TimeOfDay;
                r.ToTime = ToLocal(b).TimeOfDay;
            }
            if (m.Id == 3)
            {
                // "H.mm" text: 4.30 is four and a half hours.
                string h = S(p, "hours").Replace('.', ':');
                if (!TimeSpan.TryParseExact(h.Contains(':') ? h : h + ":00", "h\\:mm", CultureInfo.InvariantCulture, out TimeSpan hours) || hours <= TimeSpan.Zero)
                    return Fail("Geef het aantal uren per dag op");
                r.Hours = hours;
            }
            if ((m.Id == 1 || m.Id == 5) && S(p, "perc") != "") r.Perc = I(p, "perc");
            foreach (string id in S(p, "balanceids").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                if (!int.TryParse(id, out int rule) || !t.Rules.Contains(rule)) return Fail("Onbekende saldoregel");
                r.BalanceIds.Add(rule);
            }
            if ((t.Balancetype == 2 || t.Balancetype == 3) && r.BalanceIds.Count == 0) return Fail("Kies een saldo");
            nextLeaveId++;
            LeaveRequests.Add(r);
            string text = "Verlofaanvraag van " + e.Name + ": " + t.Name + " (" + m.Name + ") van " + r.From.ToString("dd-MM-yyyy") +
                " t/m " + r.To.ToString("dd-MM-yyyy") + (r.Info != "" ? ". Toelichting: " + r.Info : "");
            return Ok(new { mail = t.Mail, mailtext = t.Mail ? text : "" });
        }

        #endregion

        #region Bookings

        /// <summary>Checks the booking parameters (E8/E9) and, when all is well, writes them into b; else the error.</summary>
        string ReadBooking(Employee e, Args p, BookingRecord b)
        {
            if (!e.Right("boekuren")) return "Geen recht om uren te boeken";
            int act = I(p, "actid"), prj = I(p, "prjid"), cust = I(p, "custid");
            if (act == 0 && prj == 0 && cust == 0) return "Kies een activiteit, project of klant";
            if (act != 0 && Data.Activities.All(x => x.Id != act)) return "Onbekende activiteit";
            if (prj != 0 && Data.Projects.All(x => x.Id != prj)) return "Onbekend project";
            if (cust != 0 && Data.Customers.All(x => x.Id != cust)) return "Onbekende klant";
            if (L(p, "bookdate") < 0) return "Geen datum opgegeven";
            DateTime date = ToLocal(L(p, "bookdate")).Date;
            DateTime? from = null, to = null;
            if (p.ContainsKey("fromtime") && p.ContainsKey("totime"))
            {
                from = ToLocal(L(p, "fromtime"));
                to = ToLocal(L(p, "totime"));
                if (to <= from) return "De eindtijd moet na de begintijd liggen";
            }
            double? hours = D(p, "BookHours") ?? (to - from)?.TotalHours;
            if (hours == null || hours <= 0 || hours > 24) return "Geef het aantal uren op";
            if (Week(e.Id, date, false)?.Status > 0) return "Deze week is ingediend en kan niet meer worden gewijzigd";
            b.EmpId = e.Id; b.ActId = act; b.PrjId = prj; b.CustId = cust;
            b.Date = date; b.Day = (date - BaseMonday).Days; b.Start = from; b.End = to;
            b.Hours = Minutes(hours.Value);
            b.Facturen = I(p, "factureerbaar") == 1 ? Minutes(D(p, "facturen") ?? 0) : 0;
            b.Info = S(p, "info");
            b.WeekId = Week(e.Id, date, true).Id;
            return null;
        }

        /// <summary>The caller's booking named by bookid (and weekid when given), or null with the error.</summary>
        BookingRecord Find(Employee e, Args p, bool edit, out string error)
        {
            BookingRecord b = Bookings.FirstOrDefault(x => x.Id == I(p, "bookid") && x.EmpId == e.Id && (I(p, "weekid") == 0 || x.WeekId == I(p, "weekid")));
            error = b == null ? "Boeking niet gevonden"
                : edit && Weeks.First(w => w.Id == b.WeekId).Status > 0 ? "Deze week is ingediend en kan niet meer worden gewijzigd" : null;
            return error == null ? b : null;
        }

        string BookHours(Employee e, Args p)
        {
            var b = new BookingRecord();
            string error = ReadBooking(e, p, b);
            if (error != null) return Fail(error);
            b.Id = nextBookId++;
            Bookings.Add(b);
            return Ok();
        }

        string EditBooking(Employee e, Args p)
        {
            BookingRecord b = Find(e, p, true, out string error);
            if (b == null) return Fail(error);
            error = ReadBooking(e, p, b);
            return error == null ? Ok() : Fail(error);
        }

        string DeleteBooking(Employee e, Args p)
        {
            BookingRecord b = Find(e, p, true, out string error);
            if (b == null) return Fail(error);
            Bookings.Remove(b);
            return Ok();
        }

        /// <summary>The week [fromdate, todate + 1 day): weekid 0 when no week record exists; rows without times sit at midnight.</summary>
        string BookingList(Employee e, Args p)
        {
            DateTime from = ToLocal(L(p, "fromdate")).Date, to = ToLocal(L(p, "todate")).Date.AddDays(1);
            WeekRecord w = Week(e.Id, from, false);
            var rows = Bookings.Where(b => b.EmpId == e.Id && b.Date >= from && b.Date < to).OrderBy(b => b.Start ?? b.Date).Select(b => new
            {
                bookid = b.Id,
                empid = b.EmpId,
                actname = NameOf(Data.Activities, b.ActId),
                prjname = NameOf(Data.Projects, b.PrjId),
                custname = NameOf(Data.Customers, b.CustId),
                hours = b.Hours,
                bookdate = ToMs(b.Date),
                fromdatetime = ToMs(b.Start ?? b.Date),
                todatetime = b.End == null ? 0 : ToMs(b.End.Value)
            });
            return Ok(new { type = "bookinglist", weekid = w?.Id ?? 0, bookings = rows });
        }

        /// <summary>One booking; times are 0 when it has none (the edit form reads non-zero as a time).</summary>
        string BookingDetails(Employee e, Args p)
        {
            BookingRecord b = Find(e, p, false, out string error);
            if (b == null) return Fail(error);
            return Ok(new
            {
                bookid = b.Id,
                weekid = b.WeekId,
                empid = b.EmpId,
                actid = b.ActId,
                actname = NameOf(Data.Activities, b.ActId),
                prjid = b.PrjId,
                prjname = NameOf(Data.Projects, b.PrjId),
                custid = b.CustId,
                custname = NameOf(Data.Customers, b.CustId),
                hours = b.Hours,
                bookdate = ToMs(b.Date),
                fromdatetime = b.Start == null ? 0 : ToMs(b.Start.Value),
                todatetime = b.End == null ? 0 : ToMs(b.End.Value),
                info = b.Info ?? "",
                factureerbaar = b.Facturen > 0 ? 1 : 0,
                facturen = b.Facturen
            });
        }

        string GetWeekStatus(Employee e, Args p)
        {
            WeekRecord w = Weeks.FirstOrDefault(x => x.Id == I(p, "weekid") && x.EmpId == e.Id);
            return w == null ? Fail("Week niet gevonden") : Ok(new { status = w.Status });
        }

        /// <summary>1 submits an editing week (0); 0 reopens a submitted one (1 or 2).</summary>
        string SetWeekStatus(Employee e, Args p)
        {
            WeekRecord w = Weeks.FirstOrDefault(x => x.Id == I(p, "weekid") && x.EmpId == e.Id);
            int s = p.ContainsKey("weekstatus") ? I(p, "weekstatus") : -1;
            if (w == null) return Fail("Week niet gevonden");
            if (!(s == 1 && w.Status == 0 || s == 0 && (w.Status == 1 || w.Status == 2))) return Fail("De status van deze week kan niet worden gewijzigd");
            if (s == 1 && Bookings.All(b => b.WeekId != w.Id)) return Fail("Deze week bevat geen boekingen");
            w.Status = s;
            return Ok();
        }

        string Sign(Employee e, bool signIn)
        {
            if (!e.Right(signIn ? "aanmelden" : "afmelden")) return Fail(signIn ? "Geen recht om aan te melden" : "Geen recht om af te melden");
            bool isIn = Signs.LastOrDefault(s => s.EmpId == e.Id)?.In == true;
            if (signIn == isIn) return Fail(signIn ? "U bent al aangemeld" : "U bent niet aangemeld");
            Signs.Add(new SignRecord { EmpId = e.Id, In = signIn, Time = DateTime.Now });
            return Ok();
        }

        #endregion

        #region Appointments and customers

        /// <summary>funcid 123: the caller's own; 129: the employees in empidlist ({id,id}). Range [fromdate, todate + 1 day).</summary>
        string AppointmentList(Employee e, Args p)
        {
            int func = I(p, "funcid");
            if (func != 123 && func != 129) return Fail("Onbekende functie");
            if (!e.Right(func == 123 ? "persagenda" : "mwagenda")) return Fail("Geen recht op deze agenda");
            List<int> ids = func == 123 ? new List<int> { e.Id }
                : S(p, "empidlist").Trim('{', '}').Split(',').Select(s => int.TryParse(s.Trim(), out int i) ? i : 0).ToList();
            DateTime from = ToLocal(L(p, "fromdate")).Date, to = ToLocal(L(p, "todate")).Date.AddDays(1);
            var rows = Data.Appointments.Where(a => ids.Contains(a.EmpId) && a.Start >= from && a.Start < to).OrderBy(a => a.Start).Select(a =>
            {
                Employee m = Data.Employees.First(x => x.Id == a.EmpId);
                return new
                {
                    id = a.Id, fromtime = ToMs(a.Start), totime = ToMs(a.End), allday = a.Allday, name = m.Name, empid = a.EmpId,
                    desc = a.Subject, caldate = ToMs(a.Start.Date), backcolor = m.Backcolor, forecolor = m.Forecolor
                };
            });
            return Ok(new { agenda = rows });
        }

        string AppointmentDetails(Employee e, Args p)
        {
            Appointment a = Data.Appointments.FirstOrDefault(x => x.Id == I(p, "appointmentid") && (I(p, "empid") == 0 || x.EmpId == I(p, "empid")));
            if (a == null) return Fail("Afspraak niet gevonden");
            if (!e.Right(a.EmpId == e.Id ? "persagenda" : "mwagenda")) return Fail("Geen recht op deze agenda");
            return Ok(new
            {
                agenda = new[] { new
                {
                    id = a.Id,
                    actid = a.ActId, actname = NameOf(Data.Activities, a.ActId),
                    custid = a.CustId, custname = NameOf(Data.Customers, a.CustId),
                    projid = a.PrjId, prjname = NameOf(Data.Projects, a.PrjId),
                    caldate = ToMs(a.Start.Date), fromtime = ToMs(a.Start), totime = ToMs(a.End), allday = a.Allday,
                    subject = a.Subject ?? "", location = a.Location ?? "", info = a.Info ?? ""
                } }
            });
        }

        string CustDetails(Employee e, Args p)
        {
            Customer c = Data.Customers.FirstOrDefault(x => x.Id == I(p, "custid"));
            if (c == null) return Fail("Klant niet gevonden");
            return Ok(new
            {
                naam = c.Name, adres = c.Adres ?? "", postcode = c.Postcode ?? "", plaats = c.Plaats ?? "", telefoon = c.Telefoon ?? "",
                contacts = c.Contacts.Select(k => new { contactnaam = k.Contactnaam ?? "", contacttelefoon = k.Contacttelefoon ?? "", contactmail = k.Contactmail ?? "" })
            });
        }

        #endregion
    }

    /// <summary>dotnet run --project stubs/Server -- [--port 5080] [--data FILE]</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 5080;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--data") data = args[++i];
            }
            using var server = new TTServer { Log = Console.WriteLine };
            server.Start(port, data);
            Console.WriteLine("Serving http://127.0.0.1:" + server.Port + "/ (Ctrl+C stops)");
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            done.Wait();
        }
    }
}
