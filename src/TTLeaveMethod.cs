namespace VelreVo
{
	/// <summary>
	/// Leave methods as the web service numbers them; TTWebserviceCallHelper.LeaveRequestCall
	/// sends the percentage for 1 and 5, weekdays with from/to times for 2 and weekdays with
	/// hours for 3.
	/// </summary>
	public enum TTLeaveMethod
	{
		HalfMorn = 1,
		DaysOfWeek = 2,
		HoursOfDays = 3,
		HalfAfter = 5,
	}
}
