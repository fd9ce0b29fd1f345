/*
 * Data contract for a booking-list reply: a type string, an int success flag and a week id wrap a
 * list of Booking entries. Booking is a narrower shape than TTGetBookDetails, with no week,
 * activity, project or customer ids and no info or factureerbaar fields.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelreVo {

[DataContract]
public class TTGetBookingListResult
{
	[DataMember (Name = "type")]
	public string Type{get;set;}
	
	[DataMember (Name = "success")]
	public int Success{get;set;}
	
	[DataMember (Name = "weekid")]
	public int WeekID{get;set;}
	
	/// <summary>
	/// Nothing initializes this list, so it stays null when the serialized data has no bookings
	/// member.
	/// </summary>
	[DataMember (Name = "bookings")]
	public List<Booking> Bookings{get;set;}
}

[DataContract]
public class Booking
{
	[DataMember (Name = "bookid")]
	public int BookID{get;set;}
	
	[DataMember (Name = "empid")]
	public int EmpID{get;set;}
	
	[DataMember (Name = "actname")]
	public string ActName{get;set;}
	
	[DataMember (Name = "prjname")]
	public string PrjName{get;set;}
	
	[DataMember (Name = "custname")]
	public string CustName{get;set;}
	
	[DataMember (Name = "hours")]
	public float Hours{get;set;}
	
	[DataMember (Name = "bookdate")]
	public long BookDate{get;set;}
	
	[DataMember (Name = "fromdatetime")]
	public long FromDatetime{get;set;}
	
	[DataMember (Name = "todatetime")]
	public long ToDateTime{get;set;}
}

}
