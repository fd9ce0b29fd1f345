/*
 * Upper-cases the first character, so "abc" gives "Abc"; null or empty input gives an empty
 * string.
 */
using System;
using Android.Text;
using Android.Runtime;

namespace VelreVo
{
	public static class  TTListHelper
	{
		public static string UppercaseFirst(string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return string.Empty;
			}
			return char.ToUpper(s[0]) + s.Substring(1);
		}
	}
}
