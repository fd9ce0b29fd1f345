using System;
using System.Collections.Generic;
using System.Json;
using Newtonsoft.Json;
using System.Text;

namespace VelreVo
{
    /// <summary>
    /// Helper class for creating and invoking webservice calls.
    /// </summary>
    class TTWebserviceCallHelper
    {
        public static string CallType
        {
            get
            {
                // SSLMode picks the scheme for every address this helper builds; all calls follow
                // this one setting.
                if (TTStorageHelper.SSLMode == false) { return "http://"; }
                else { return "https://"; }                
            }
        }

        /// <summary>
        /// Method for calling the Book Hours webservice.
        /// </summary>
        /// <param name="prms">
        /// A TTBookHourCallParameters class object containing strings with the parameters for the call.
        /// example:
        /// TTBookHourCallParameters prms = new TTBookHourCallParameters();
        /// prms.actId = "actId";
        /// prms.prjId = "prjId";
        /// prms.custId = "custId";
        /// prms.bookDate = "";
        /// prms.hours = "08:00";
        /// prms.fromTime = "";
        /// prms.toTime = "";
        /// prms.info = "";
        /// prms.factHours = "";
        /// </param>
        public static void CallBookHours(TTBookHourCallParameters prms)
        {
            // -1 means "not set". Each optional query parameter below is appended only when its
            // value is no longer -1.
            long fromMilis = -1;
            long toMilis = -1;
            long dateMilis = -1;
            float customHours = -1;

            // A booking needs at least one of activity, project or customer. Any single non-empty
            // id is enough to pass this check.
            bool actCustProjHasValues = false;
            if (prms.actId.CompareTo("") != 0) { actCustProjHasValues = true; }
            if (prms.prjId.CompareTo("") != 0) { actCustProjHasValues = true; }
            if (prms.custId.CompareTo("") != 0) { actCustProjHasValues = true; }
            if (!actCustProjHasValues)
            {
                throw new TTValueMissingException("actcustproj");
            }

            try
            {
                // With no bookDate, dateMilis stays -1 and the server receives bookdate=-1.
                if (prms.bookDate.CompareTo("") != 0)
                {
                    DateTime _d = DateTime.Parse(prms.bookDate);
                    dateMilis = TTDateHelper.DateTimeToMilis(_d);
                }

                // Only the block that matches the configured authorizeBookType runs. Hours
                // sends hours, Chronology sends from and to times, and All sends both.
                if (TTStorageHelper.authorizeBookType == TTStorageHelper.TTBookAuthType.Hours)
                {
                    if (prms.hours.CompareTo("") == 0) { throw new TTValueMissingException("Hours"); }
                    customHours = TTDateHelper.TTTimeStringToDecFloat(prms.hours);
                }
                if (TTStorageHelper.authorizeBookType == TTStorageHelper.TTBookAuthType.Chronology)
                {
                    DateTime _f = DateTime.Parse(prms.bookDate + " " + prms.fromTime);
                    DateTime _t = DateTime.Parse(prms.bookDate + " " + prms.toTime);
                    fromMilis = TTDateHelper.DateTimeToMilis(_f);
                    toMilis = TTDateHelper.DateTimeToMilis(_t);
                    if (prms.fromTime.CompareTo("") == 0) { throw new TTValueMissingException("FromTime"); }
                }
                if (TTStorageHelper.authorizeBookType == TTStorageHelper.TTBookAuthType.All)
                {
                    if (prms.TimeOpen == true)
                    {
                        DateTime _f = DateTime.Parse(prms.bookDate + " " + prms.fromTime);
                        DateTime _t = DateTime.Parse(prms.bookDate + " " + prms.toTime);
                        fromMilis = TTDateHelper.DateTimeToMilis(_f);
                        toMilis = TTDateHelper.DateTimeToMilis(_t);
                    }

                    // In All mode, either a duration or a start time must be given. Both empty is
                    // rejected; an empty duration leaves BookHours out of the address.
                    if (prms.hours.CompareTo("") == 0 && prms.fromTime.CompareTo("") == 0) { throw new TTValueMissingException("HoursFromTime"); }
                    if (prms.hours.CompareTo("") != 0) { customHours = TTDateHelper.TTTimeStringToDecFloat(prms.hours); }
                }
            }
            catch (FormatException fe)
            {
                // A date, time or duration that does not parse stops the booking like a missing
                // value, so nothing is sent.
                throw new TTValueMissingException(fe.Message);
            }

            StringBuilder _parameters = new StringBuilder(CallType + TTStorageHelper.GetFromStorage("server") + "/ttbookhours?empid=" + TTStorageHelper.empID + "&actid=" + prms.actId + "&bookdate=" + dateMilis);
            if (customHours != -1)
            {
                // en-US formatting always writes the decimal value with a dot, for example 7.5 and
                // never 7,5, whatever the device locale is.
                _parameters.Append("&BookHours=" + customHours.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US")));
            }
            if (fromMilis != -1)
            {
                _parameters.Append("&fromtime=" + fromMilis);
            }
            if (toMilis != -1)
            {
                _parameters.Append("&totime=" + toMilis);
            }
            if (prms.info.CompareTo("") != 0)
            {
                _parameters.Append("&info=" + Uri.EscapeDataString(prms.info));
            }
            if (prms.prjId.CompareTo("") != 0)
            {
                _parameters.Append("&prjid=" + prms.prjId);
            }
            if (prms.custId.CompareTo("") != 0)
            {
                _parameters.Append("&custid=" + prms.custId);
            }
            // A billable time of "00:00" or empty marks the booking as not billable. Any other
            // value sends factureerbaar=1 together with the billable amount.
            if (prms.factHours.CompareTo("00:00") == 0 || prms.factHours.CompareTo("") == 0)
            {
                _parameters.Append("&factureerbaar=0");
            }
            else
            {
                float _factFloat = TTDateHelper.TTTimeStringToDecFloat(prms.factHours);
                _parameters.Append("&factureerbaar=1&facturen=" + _factFloat.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US")));
            }

            TTHttpHelper.MakeJsonHttpRequest(_parameters.ToString());
        }

        /// <summary>
        /// Edit a booking call
        /// </summary>
        /// <param name="prms">
        /// A TTBookHourCallParameters class object containing strings with the parameters for the call.
        /// example:
        /// TTBookHourCallParameters prms = new TTBookHourCallParameters();
        /// prms.actId = "actId";
        /// prms.prjId = "prjId";
        /// prms.custId = "custId";
        /// prms.bookDate = "";
        /// prms.hours = "08:00";
        /// prms.fromTime = "";
        /// prms.toTime = "";
        /// prms.info = "";
        /// prms.factHours = "";
        /// </param>
        public static void EditHourCall(TTBookHourCallParameters prms)
        {
            long fromMilis = -1;
            long toMilis = -1;
            long dateMilis = -1;
            float customHours = -1;

            bool actCustProjHasValues = false;
            if (prms.actId.CompareTo("") != 0) { actCustProjHasValues = true; }
            if (prms.prjId.CompareTo("") != 0) { actCustProjHasValues = true; }
            if (prms.custId.CompareTo("") != 0) { actCustProjHasValues = true; }
            if (!actCustProjHasValues)
            {
                throw new TTValueMissingException("actcustproj");
            }

            try
            {
                if (prms.bookDate.CompareTo("") != 0)
                {
                    DateTime _d = DateTime.Parse(prms.bookDate);
                    dateMilis = TTDateHelper.DateTimeToMilis(_d);
                }

                if (TTStorageHelper.authorizeBookType == TTStorageHelper.TTBookAuthType.Hours)
                {
                    if (prms.hours.CompareTo("") == 0) { throw new TTValueMissingException("Hours"); }
                    customHours = TTDateHelper.TTTimeStringToDecFloat(prms.hours);
                }
                if (TTStorageHelper.authorizeBookType == TTStorageHelper.TTBookAuthType.Chronology)
                {
                    DateTime _f = DateTime.Parse(prms.bookDate + " " + prms.fromTime);
                    DateTime _t = DateTime.Parse(prms.bookDate + " " + prms.toTime);
                    fromMilis = TTDateHelper.DateTimeToMilis(_f);
                    toMilis = TTDateHelper.DateTimeToMilis(_t);
                    if (prms.fromTime.CompareTo("") == 0) { throw new TTValueMissingException("FromTime"); }
                }
                if (TTStorageHelper.authorizeBookType == TTStorageHelper.TTBookAuthType.All)
                {
                    if (prms.TimeOpen == true)
                    {
                        DateTime _f = DateTime.Parse(prms.bookDate + " " + prms.fromTime);
                        DateTime _t = DateTime.Parse(prms.bookDate + " " + prms.toTime);
                        fromMilis = TTDateHelper.DateTimeToMilis(_f);
                        toMilis = TTDateHelper.DateTimeToMilis(_t);
                    }
                    if (prms.hours.CompareTo("") == 0 && prms.fromTime.CompareTo("") == 0) { throw new TTValueMissingException("HoursFromTime"); }
                    if (prms.hours.CompareTo("") != 0) { customHours = TTDateHelper.TTTimeStringToDecFloat(prms.hours); }
                }
            }
            catch (FormatException fe)
            {
                throw new TTValueMissingException(fe.Message);
            }

            // weekid and bookid are always added here, even when they are empty strings.
            StringBuilder _parameters = new StringBuilder(CallType + TTStorageHelper.GetFromStorage("server") + "/ttsetbookingdetails?" +
                "empid=" + TTStorageHelper.empID + "&actid=" + prms.actId + "&bookdate=" + dateMilis + "&weekid=" + prms.weekId + "&bookid=" + prms.bookId);
            if (customHours != -1)
            {
                _parameters.Append("&BookHours=" + customHours.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US")));
            }
            if (fromMilis != -1)
            {
                _parameters.Append("&fromtime=" + fromMilis);
            }
            if (toMilis != -1)
            {
                _parameters.Append("&totime=" + toMilis);
            }
            if (prms.info.CompareTo("") != 0)
            {
                _parameters.Append("&info=" + Uri.EscapeDataString(prms.info));
            }
            if (prms.prjId.CompareTo("") != 0)
            {
                _parameters.Append("&prjid=" + prms.prjId);
            }
            if (prms.custId.CompareTo("") != 0)
            {
                _parameters.Append("&custid=" + prms.custId);
            }
            if (prms.factHours.CompareTo("00:00") == 0 || prms.factHours.CompareTo("") == 0)
            {
                _parameters.Append("&factureerbaar=0");
            }
            else
            {
                float _factFloat = TTDateHelper.TTTimeStringToDecFloat(prms.factHours);
                _parameters.Append("&factureerbaar=1&facturen=" + _factFloat.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US")));
            }

            TTHttpHelper.MakeJsonHttpRequest(_parameters.ToString());
        }

        /// <summary>
        /// Method for calling the Delete Booking webservice.
        /// </summary>
        /// <param name="weekId">
        /// The selected weekId.
        /// </param>
        /// <param name="bookId">
        /// The booking's bookId.
        /// </param>
        public static void DeleteBookCall(int weekId, int bookId)
        {
            TTHttpHelper.MakeJsonHttpRequest(CallType + TTStorageHelper.GetFromStorage("server") + "/ttdeletebooking?weekid=" + weekId + "&bookid=" + bookId);
        }

        /// <summary>
        /// Method for calling the Get List webservice.
        /// </summary>
        /// <param name="prms">
        /// TTListCallParameters class object containing the list type, and ids, depending on which favorites are wanted.
        /// example:
        /// public string actId;
        /// public string prjId;
        /// public string custId;
        /// public ListType list;
        /// public ListHelperScreen.Favorite fav;
        /// 
        /// prms.actId = "0"; - "0" signifies a empty string
        /// prms.prjId = "0";
        /// prms.custId = "0";
        /// prms.list = ListType.Customer;
        /// prms.fav = ListHelperScreen.Favorite.Favorite;
        /// </param>
        /// <returns>
        /// A TTGetListCallResult containging the deserialized data from the webservice.
        /// </returns>
        public static TTGetListCallResult GetListCall(TTListCallParameters prms)
        {
            string _jsonResponse;

            if (prms.list != ListType.LeaveMethod)
            {
                int _listIndex = -1;
                // Leave lists are requested with ListType 1 and actType=1 instead of their own
                // enum value. All other types send their enum value as the index.
                if (prms.list == ListType.Leave) { _listIndex = 1; }
                else { _listIndex = (int)prms.list; }

                // The interval is measured from the local DateTime.Now, so Bookdate is local clock
                // time in milliseconds since 1970 and not UTC.
                TimeSpan _spanSinceEpoch = DateTime.Now - new DateTime(1970, 1, 1);
                StringBuilder _parameters = new StringBuilder(CallType + TTStorageHelper.GetFromStorage("server") + "/TTGetList?EmpID=" + TTStorageHelper.empID + "&Bookdate=" + (long)_spanSinceEpoch.TotalMilliseconds + "&ListType=" + _listIndex);
                if (prms.list != ListType.Leave)
                {
                    // Favourite filtering and the act, project and customer ids apply only to
                    // non-leave lists.
                    _parameters.Append("&actID=" + prms.actId + "&prjID=" + prms.prjId + "&custID=" + prms.custId + "&favorites=" + (int)prms.fav);                    
                }
                else
                {
                    _parameters.Append("&actType=1");
                }

                _jsonResponse = TTHttpHelper.MakeLogonHttpRequest(_parameters.ToString());
            }
            else
            {
                _jsonResponse = TTHttpHelper.MakeLogonHttpRequest(CallType + TTStorageHelper.GetFromStorage("server") + "/ttgetleavemethodlist?empid=" + TTStorageHelper.empID);
            }
            // All three branches deserialize into the same TTGetListCallResult shape.
            return JsonConvert.DeserializeObject<TTGetListCallResult>(_jsonResponse);
        }

        /// <summary>
        /// Method for calling the Get List Search webservice.
        /// </summary>
        /// <param name="prms">
        /// TTListCallParameters class object containing the list type, and ids, depending on which favorites are wanted. 
        /// Works in combination with the searchtext in the class.
        /// example:
        /// public string actId;
        /// public string prjId;
        /// public string custId;
        /// public ListType list;
        /// public ListHelperScreen.Favorite fav;
        /// public string searchTerm;
        /// 
        /// prms.actId = "0"; - "0" signifies a empty string
        /// prms.prjId = "0";
        /// prms.custId = "0";
        /// prms.list = ListType.Customer;
        /// prms.fav = ListHelperScreen.Favorite.Favorite;
        /// prms.searchTerm = "searchTerm"
        /// </param>
        /// <returns>
        /// A JsonArray containing the deserialized data from the call.
        /// </returns>
        public static JsonArray GetSearchList(TTListCallParameters prms)
        {
            TimeSpan _spanSinceEpoch = DateTime.Now - new DateTime(1970, 1, 1);
            JsonObject _c = TTHttpHelper.MakeJsonHttpRequest(CallType + TTStorageHelper.GetFromStorage("server") + "/TTGetList?EmpID=" + TTStorageHelper.empID + "&Bookdate=" + (long)_spanSinceEpoch.TotalMilliseconds + "&ListType=" + (int)prms.list + "&actID=" + prms.actId + "&prjID=" + prms.prjId + "&custID=" + prms.custId + "&favorites=" + (int)prms.fav + "&SearchText=" + Uri.EscapeDataString(prms.searchTerm ?? ""));

            JsonArray _returnArray = null;
            // Only Activity, Customer and Project map to a response key. Any other list type
            // returns null.
            if (prms.list == ListType.Activity) { _returnArray = (JsonArray)_c["activities"]; }
            if (prms.list == ListType.Customer) { _returnArray = (JsonArray)_c["customers"]; }
            if (prms.list == ListType.Project) { _returnArray = (JsonArray)_c["projects"]; }

            return _returnArray;
        }

        /// <summary>
        /// Returns the "medewerkers" array for function id 129. The result is never null.
        /// </summary>
        public static JsonArray GetEmpList()
        {
            JsonArray _returnVal = null;
            JsonObject _c = TTHttpHelper.MakeJsonHttpRequest(CallType + TTStorageHelper.GetFromStorage("server") + "/ttgetemplist?empid=" + TTStorageHelper.empID + "&funcid=" + TTStorageHelper.empAppointment_funcID);
            // A reply without the key gives an empty array, so callers can iterate over it without
            // a null check.
            if (_c.ContainsKey("medewerkers"))
            {
                _returnVal = (JsonArray)_c["medewerkers"];
            }
            else
            {
                _returnVal = new JsonArray();
            }

            return _returnVal;
        }

        /// <summary>
        /// Method for calling the Appointment List webservice.
        /// </summary>
        /// <param name="prms">
        /// A TTAppointmentCallParameters class with the given empIds separated by , and the current date.
        /// </param>
        /// <returns>
        /// A TTGetAppointmentListResult containging the deserialized data from the webservice.
        /// </returns>
        public static TTGetAppointmentListResult GetAppointmentList(TTAppointmentCallParameters prms)
        {
            // The request always covers the whole week that contains currDate, from its first to
            // its last day.
            long _fromMilis = TTDateHelper.DateTimeToMilis(TTDateHelper.GetFirstDayOfWeek(prms.currDate));
            long _toMilis = TTDateHelper.DateTimeToMilis(TTDateHelper.GetLastDayOfWeek(prms.currDate));

            // empString is a comma-separated list of employee ids and is sent wrapped in braces,
            // for example {12,34}.
            string _jsonResponse = TTHttpHelper.MakeLogonHttpRequest(CallType + TTStorageHelper.GetFromStorage("server") + "/ttgetappointmentlist?empidlist={" + prms.empString + "}&fromdate=" + _fromMilis + "&todate=" + _toMilis + "&funcid=" + prms.functionId);
            return JsonConvert.DeserializeObject<TTGetAppointmentListResult>(_jsonResponse);
        }

        /// <summary>
        /// Method for calling the Appointment Details webservice.
        /// </summary>
        /// <param name="prms">
        /// A TTAppointmentDetailsCallParameters class with the appointmentId and functionId.
        /// </param>
        /// <returns>
        /// The first agenda item returned by the webservice, or null if there is none.
        /// </returns>
        public static JsonValue GetAppointmentDetails(TTAppointmentDetailsCallParameters prms)
        {
            JsonValue _returnValue = null;

            JsonObject _c = TTHttpHelper.MakeJsonHttpRequest(CallType + TTStorageHelper.GetFromStorage("server") + "/ttgetappointmentdetails?appointmentid=" + prms.appointId + "&funcid=" + prms.functionId + "&empid=" + prms.empId + "&date=" + TTDateHelper.DateTimeToMilis(prms.date));

            if (_c.ContainsKey("agenda") && _c["agenda"].Count > 0)
            {
                // Only the first entry of the "agenda" array is returned, even when the reply
                // contains several.
                _returnValue = _c["agenda"][0];
            }
            else
            {
                _returnValue = null;
            }

            return _returnValue;
        }

        /// <summary>
        /// Returns the raw JSON reply for a single customer id.
        /// </summary>
        public static JsonObject GetCustDetails(int custID)
        {
            return TTHttpHelper.MakeJsonHttpRequest(CallType + TTStorageHelper.GetFromStorage("server") + "/ttgetcustdetails?custid=" + custID);
        }

        /// <summary>
        /// Method for calling the Sign In webservice.
        /// </summary>
        public static void SignInCall()
        {
            TTHttpHelper.MakeJsonHttpRequest(CallType + TTStorageHelper.GetFromStorage("server") + "/ttsignin?empid=" + TTStorageHelper.empID);
        }

        /// <summary>
        /// Method for calling the Sign Out webservice.
        /// </summary>
        public static void SignOutCall()
        {
            TTHttpHelper.MakeJsonHttpRequest(CallType + TTStorageHelper.GetFromStorage("server") + "/ttsignout?empid=" + TTStorageHelper.empID);
        }

        /// <summary>
        /// Method for calling the Leave Request webservice.
        /// </summary>
        /// <param name="prms">
        /// A class object containing the information of the Leave Request
        /// 
        /// * Optional is a bool that takes the value 1 or 0 (if given, not obligatory)
        /// * fromDate is the date to start the Leave Request, must be given 
        /// * toDate is the date to end the Leave Request, must be given
        /// * leaveType is the specific type of leave, must be given
        /// * leaveMethod is the methodId
        /// * info contains additional info about the request (if given, not obligatory)
        /// * methodDays is the checkbox row computed into an integer (if given, not obligatory)
        /// *    _monday = 1
        /// *    _tuesday = 2
        /// *    _wednesday = 4
        /// *    _thursday = 8
        /// *    _friday = 16
        /// *    _saturday = 32
        /// *    _sunday= 64
        /// *    biggest _sunday = 126
        /// * methodFrom & methodTo are the specific hours of the request when a method of partial hours is selected
        /// * methodPercent is when a percentage has been selected
        /// * methodHours comes from the TimePicker, and has methods to convert it to the right string, so you can pass pickedHours.Item1 into the TTLeaveRequestCallParameters, in which the method will handle the parsing and conversion.
        /// * methodBalance is the balance selected
        /// </param>
        /// <returns>
        /// A deserialized TTLeaveRequestCallResult from the webservice.
        /// </returns>
        public static TTLeaveRequestCallResult LeaveRequestCall(TTLeaveRequestCallParameters prms)
        {
            // option is sent as 0 or 1. An empty optional gives 0.
            int option = 0;
            if (prms.optional.CompareTo("") != 0) 
            {
                // optional must be "True" or "False" in any letter case, because Convert.ToBoolean
                // accepts only those strings. For example, "true" becomes 1.
                option = Convert.ToInt32(Convert.ToBoolean(prms.optional));
            }
            long _from = -1;
            long _to = -1;

            // fromDate and toDate are both required and are sent as milliseconds.
            if (prms.fromDate.CompareTo("") != 0) { _from = TTDateHelper.DateTimeToMilis(DateTime.Parse(prms.fromDate)); }
            else { throw new TTValueMissingException("fromDate"); }

            if (prms.toDate.CompareTo("") != 0) { _to = TTDateHelper.DateTimeToMilis(DateTime.Parse(prms.toDate)); }
            else { throw new TTValueMissingException("toDate"); }

            if (prms.leaveType.CompareTo("") == 0) { throw new TTValueMissingException("leaveType"); }
            if (prms.leaveMethod.CompareTo("") == 0) { throw new TTValueMissingException("leaveMethod"); }

            StringBuilder _parameters = new StringBuilder(CallType + TTStorageHelper.GetFromStorage("server") + "/ttbookleave?empid=" + TTStorageHelper.empID + "&actid=" + prms.leaveType + "&fromdate=" + _from + "&todate=" + _to + "&method=" + prms.leaveMethod + "&info=" + Uri.EscapeDataString(prms.info) + "&option=" + option);
            // Methods "2" and "3" may send a weekday mask. The mask is optional.
            if (prms.leaveMethod.CompareTo("2") == 0 || prms.leaveMethod.CompareTo("3") == 0) 
            {
                if (prms.methodDays.CompareTo("") != 0)
                {
                    // methodDays is read as a binary string. For example, "0011111" gives 31,
                    // which is Monday through Friday under the weights in the summary above.
                    int days = Convert.ToInt32(prms.methodDays, 2);
                    _parameters.Append("&days=" + days);
                }
            }
            // Method "2" always sends both fromtime and totime. A time that was not given is sent
            // as -1.
            if (prms.leaveMethod.CompareTo("2") == 0) 
            {
                long _t1 = -1;
                long _t2 = -1;
                if (prms.methodFrom.CompareTo("") != 0)
                {
                    _t1 = TTDateHelper.DateTimeToMilis(DateTime.Parse(prms.methodFrom));
                }
                if (prms.methodTo.CompareTo("") != 0)
                {
                    _t2 = TTDateHelper.DateTimeToMilis(DateTime.Parse(prms.methodTo));
                }
                _parameters.Append("&fromtime=" + _t1);
                _parameters.Append("&totime=" + _t2);
            }
            // Only the colon is replaced, so "04:30" is sent as "04.30". This is a text change and
            // not a decimal conversion.
            if (prms.leaveMethod.CompareTo("3") == 0) { _parameters.Append("&hours=" + prms.methodHours.Replace(":", ".")); }
            // Methods "1" and "5" send a percentage. Its colon is replaced by a dot in the same
            // way as for hours.
            if (prms.leaveMethod.CompareTo("1") == 0 || prms.leaveMethod.CompareTo("5") == 0) { _parameters.Append("&perc=" + prms.methodPercent.Replace(":", ".")); }
            
            // BalanceType 1 passes methodBalance through unchanged, even when it is empty. Types 2
            // and 3 require it to be non-empty.
            if (prms.callResult.BalanceType == 1) { _parameters.Append("&balanceids=" + prms.methodBalance); }
            if (prms.callResult.BalanceType == 2 || prms.callResult.BalanceType == 3)
            {
                if (prms.methodBalance.CompareTo("") != 0)
                {
                    _parameters.Append("&balanceids=" + prms.methodBalance); 
                }
                else
                {
                    throw new TTValueMissingException("methodBalance");
                }
            }
            // BalanceType 4 ignores methodBalance. It sends the ids of all rules in callResult,
            // comma separated, with the last comma removed.
            if (prms.callResult.BalanceType == 4) 
            {
                StringBuilder _tempId = new StringBuilder();
                foreach (TTLeaveBalanceRule _rule in prms.callResult.rules) { _tempId.Append(_rule.Id + ","); }
                string _output = _tempId.ToString();
                _output = _output.Remove(_output.LastIndexOf(','), 1);
                _parameters.Append("&balanceids=" + _output);
            }
            
            // The reply is deserialized directly into TTLeaveRequestCallResult.
            string _jsonResponse = TTHttpHelper.MakeLogonHttpRequest(_parameters.ToString());
            return JsonConvert.DeserializeObject<TTLeaveRequestCallResult>(_jsonResponse);
        }

        /// <summary>
        /// Method for calling the Booking List webservice.
        /// </summary>
        /// <param name="currDate">
        /// The date for which the booking list is wanted.
        /// </param>
        /// <returns>
        /// A TTGetBookingListResult containing the deserialized data from the call.
        /// </returns>
        public static TTGetBookingListResult GetBookingListCall(DateTime currDate)
        {
            // The booking list covers the week that contains currDate, from its first day to its
            // last.
            DateTime _d1 = TTDateHelper.GetFirstDayOfWeek(currDate);
            DateTime _d2 = TTDateHelper.GetLastDayOfWeek(currDate);
            long _l1 = TTDateHelper.DateTimeToMilis(_d1);
            long _l2 = TTDateHelper.DateTimeToMilis(_d2);

            string _jsonResponse = TTHttpHelper.MakeLogonHttpRequest(CallType + TTStorageHelper.GetFromStorage("server") + "/ttgetbookinglist?empid=" + TTStorageHelper.empID + "&fromdate=" + _l1 + "&todate=" + _l2);
            return JsonConvert.DeserializeObject<TTGetBookingListResult>(_jsonResponse);
        }

        /// <summary>
        /// Method for calling the Get Week Status webservice.
        /// </summary>
        /// <param name="weekId">
        /// The selected weekId.
        /// </param>
        /// <returns>
        /// A JsonObject containing the data from the call.
        /// </returns>
        public static JsonObject GetWeekStatusCall(int weekId)
        {
            return TTHttpHelper.MakeJsonHttpRequest(CallType + TTStorageHelper.GetFromStorage("server") + "/ttgetweekstatus?weekid=" + weekId + "&empid=" + TTStorageHelper.empID);
        }

        /// <summary>
        /// Method for calling the Set Week Status webservice.
        /// </summary>
        /// <param name="weekId">
        /// The selected weekId.
        /// </param>
        /// <param name="weekStatus">
        /// The weekStatus that the week has to be transformed to.
        /// </param>
        public static void SetWeekStatusCall(int weekId, int weekStatus)
        {
            // weekStatus is sent as the bare integer. Its meaning is decided by the server.
            TTHttpHelper.MakeJsonHttpRequest(CallType + TTStorageHelper.GetFromStorage("server") + "/ttsetweekstatus?weekid=" + weekId + "&empid=" + TTStorageHelper.empID + "&weekstatus=" + weekStatus);
        }

        /// <summary>
        /// Method for calling the Get Booking Details webservice.
        /// </summary>
        /// <param name="weekId">
        /// The selected weekId.
        /// </param>
        /// <param name="_b">
        /// The selected booking.
        /// </param>
        /// <returns>
        /// A deserialized TTGetBookDetails object with information about the booking.
        /// </returns>
        public static TTGetBookDetails GetBookingDetailsCall(int weekId, Booking _b)
        {
            // Only the booking's BookID is taken from _b.
            string _jsonResponse = TTHttpHelper.MakeLogonHttpRequest(CallType + TTStorageHelper.GetFromStorage("server") + "/ttgetbookingdetails?&weekid=" + weekId + "&bookid=" + _b.BookID);
            return JsonConvert.DeserializeObject<TTGetBookDetails>(_jsonResponse);
        }

        /// <summary>
        /// Method for calling the Get Balance List webservice.
        /// </summary>
        /// <param name="prms">
        /// The selected activity Id and the selected balance, if so.
        /// </param>
        /// <returns>
        /// A deserialized TTLeaveBalanceCallResult, which contains a list of balances.
        /// </returns>
        public static TTLeaveBalanceCallResult GetBalanceCall(TTLeaveRequestCallParameters prms)
        {            
            // An activity (leaveType) is required. Without one the call is never made and an
            // exception with an empty message is thrown.
            if (prms.leaveType.CompareTo("") != 0)
            {
                long _l1 = 0;
                // Without methodFrom, balances are requested as of the current moment.
                if (prms.methodFrom.CompareTo("") == 0) { _l1 = TTDateHelper.DateTimeToMilis(DateTime.Now); }
                else { _l1 = TTDateHelper.DateTimeToMilis(DateTime.Parse(prms.methodFrom)); }

                StringBuilder _parameters = new StringBuilder(CallType + TTStorageHelper.GetFromStorage("server") + "/ttgetbalancelist?empid=" + TTStorageHelper.empID + "&actid=" + prms.leaveType + "&date=" + _l1); 

                string _jsonResponse = TTHttpHelper.MakeLogonHttpRequest(_parameters.ToString());
                return JsonConvert.DeserializeObject<TTLeaveBalanceCallResult>(_jsonResponse);
            }
            else
            {
                throw new TTWebServiceException("");
            }


        }
    }

    /// <summary>
    /// Class for list call parameters.
    /// </summary>
    public class TTListCallParameters
    {
        public string actId;
        public string prjId;
        public string custId;
        public ListType list;
        public TTListHelperScreen.Favorite fav;
        public string searchTerm;
    }

    /// <summary>
    /// Class for book hours call parameters.
    /// </summary>
    public class TTBookHourCallParameters
    {
        public string actId = "";
        public string prjId = "";
        public string custId = "";
        public string bookDate = "";
        public string hours = "";
        public string fromTime = "";
        public string toTime = "";
        public string info = "";
        public string factHours = "";
        public bool TimeOpen = false;
        public string bookId = "";
        public string weekId = "";
    }

    /// <summary>
    /// Class for appointment call parameters.
    /// </summary>
    public class TTAppointmentCallParameters
    {
        public string empString = "";
        public DateTime currDate;
        public int functionId;
    }

    /// <summary>
    /// Class for appointment details call parameters.
    /// </summary>
    public class TTAppointmentDetailsCallParameters
    {
        public int appointId;
        public int functionId;
        public int empId;
        public DateTime date;
    }

    public class TTLeaveRequestCallParameters
    {
        public string optional = "";
        public string fromDate = "";
        public string toDate = "";
        public string leaveType = "";
        public string leaveMethod = "";
        public string info = "";
        public string methodDays = "";
        public string methodFrom = "";
        public string methodTo = "";
        public string methodPercent = "";
        public string methodHours = "";
        public string methodBalance = "";
        public TTLeaveBalanceCallResult callResult;
    }
}
