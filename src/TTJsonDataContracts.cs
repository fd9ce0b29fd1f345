/*
 * Declares JSON data contracts for service replies. Each DataMember Name gives the JSON key that a
 * field binds to. A field can be renamed without changing the wire format, but changing a Name
 * changes which key is read.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace VelreVo
{
    [DataContract()]
    public class TTGetListCallResult
    {
        [DataMember(Name = "activities")]
        public List<TTGetListItem> Activities;
        [DataMember(Name = "projects")]
        public List<TTGetListItem> Projects;
        [DataMember(Name = "customers")]
        public List<TTGetListItem> Customers;
        /// <summary>
        /// The JSON key differs from the field name and must match what the service sends.
        /// </summary>
        [DataMember(Name = "verlofmethoden")]
        public List<TTGetListItem> LeaveMethods;
    }

    [DataContract()]
    public class TTGetListItem
    {
        [DataMember(Name = "id")]
        public int Id;
        [DataMember(Name = "name")]
        public string Name;
    }

    [DataContract()]
    public class TTJsonBaseResult
    {
        /// <summary>
        /// Success arrives as an integer, while allDay below is bound as a bool.
        /// </summary>
        [DataMember(Name = "success")]
        public int success;
        [DataMember(Name = "errormessage")]
        public string errorMessage;
    }

    [DataContract()]
    public class TTGetAppointmentListResult
    {
        [DataMember(Name = "agenda")]
        public List<TTGetAppointmentResultItem> appointmentItems;
    }

    [DataContract()]
    public class TTGetAppointmentResultItem
    {
        [DataMember(Name = "id")]
        public int appointmentID;
        /// <summary>
        /// fromTime, toTime and calDate are kept as raw long timestamps. The detail screen converts
        /// fields with these keys through TTDateHelper.JavaTimeStampToDateTime.
        /// </summary>
        [DataMember(Name = "fromtime")]
        public long fromTime;
        [DataMember(Name = "totime")]
        public long toTime;
        [DataMember(Name = "allday")]
        public bool allDay;
        [DataMember(Name = "name")]
        public string empName;
        [DataMember(Name = "empid")]
        public int empID;
        [DataMember(Name = "desc")]
        public string description;
        [DataMember(Name = "caldate")]
        public long calDate;
        /// <summary>
        /// Both colours are kept as unparsed strings.
        /// </summary>
        [DataMember(Name = "backcolor")]
        public string backColor;
        [DataMember(Name = "forecolor")]
        public string frontColor;
    }
    
    [DataContract()]
    public class TTLeaveRequestCallResult
    {
        /// <summary>
        /// Mail is a flag, and MailText carries the accompanying text.
        /// </summary>
        [DataMember(Name = "mail")]
        public bool Mail;
        [DataMember(Name = "mailtext")]
        public string MailText;
    }
    
}
