/*
 * Hands one TTActivityParameter from a setter to the next reader: reading the property returns the
 * stored value and clears it, so a second read gets null.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;

namespace VelreVo
{
	public static class TTActivityParameterHolder
		{
			static TTActivityParameter _Parameter;
	
			public static TTActivityParameter Parameter
			{
			    get 
			    { 
			        //return and destroy reference
					TTActivityParameter value = _Parameter;
					_Parameter = null;
					return value;			         
			    }
			    set { _Parameter = value; }
			}
		} // class
	
} // Namespace
