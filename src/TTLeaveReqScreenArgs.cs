/*
 * Holds screen arguments as plain public fields, usable wherever a TTActivityParameter is
 * accepted.
 */
using System;

namespace VelreVo
{
	public class TTLeaveReqScreenArgs : TTActivityParameter
	{
		public int typeID;
		public string typeName;
		public int methodID;
		public string methodName;
		public DateTime fromDate;
		public DateTime toDate;
		public bool optional;
		public string info;
	}
}
