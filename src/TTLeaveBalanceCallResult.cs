/*
 * Data contract for a leave-balance reply: a balance type plus a list of rules, each with an id
 * and a name.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelreVo{
[DataContract]
public class TTLeaveBalanceCallResult
{
	[DataMember (Name ="balancetype")]
	public int BalanceType;
	[DataMember (Name ="balancerules")]
	public List<TTLeaveBalanceRule> rules;
}	
	
	[DataContract]
	public class TTLeaveBalanceRule
	{
		[DataMember (Name ="id")]
		public int Id;
		[DataMember (Name ="name")]
		public string Name;
		/// <summary>
		/// Selected has no DataMember, so serialization skips it and it is only set in code.
		/// </summary>
		public bool Selected;
	}

	
}// Namespace VelreVo
