/*
 * Data contract for one booking's full details under lowercase serialized names such as bookid and
 * facturen. It carries week, employee, activity, project and customer ids with their names, hours,
 * three long time values, free text, and the factureerbaar and facturen values.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace VelreVo {
[DataContract]
public class TTGetBookDetails
{
	/// <summary>
	/// Under a DataContract only members marked DataMember are serialized, each under the name
	/// given here rather than the property name.
	/// </summary>
	[DataMember (Name ="bookid")]
	public int BookID{get;set;}
	
	[DataMember (Name ="weekid")]
	public int WeekID{get;set;}
	
	[DataMember (Name ="empid")]
	public int EmpID{get;set;}
	
	[DataMember (Name ="actname")]
	public string ActName{get;set;}
	
	[DataMember (Name ="actid")]
	public int ActID{get;set;}
	
	[DataMember (Name ="prjname")]
	public string PrjName{get;set;}
	
	[DataMember (Name ="prjid")]
	public int PrjID{get;set;}
	
	[DataMember (Name ="custname")]
	public string CustName{get;set;}
	
	[DataMember (Name ="custid")]
	public int CustID{get;set;}
	
	[DataMember (Name ="hours")]
	public float Hours{get;set;}
	
	[DataMember (Name ="bookdate")]
	public long BookDate{get;set;}
	
	[DataMember (Name ="fromdatetime")]
	public long FromDatetime{get;set;}
	
	[DataMember (Name ="todatetime")]
	public long ToDateTime{get;set;}
	
	[DataMember (Name ="info")]
	public string Info{get;set;}
	
	[DataMember (Name ="factureerbaar")]
	public int Factureerbaar{get;set;}
	
	[DataMember (Name ="facturen")]
	public float FactUren{get;set;}
}

}
