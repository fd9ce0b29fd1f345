/*
 * Builds the leave menu as a button set with a single entry that opens TTLeaveRequestScreen. The
 * entry is placed in section 0, row 0, and gets the request icon and a margin of 12. The button
 * set is laid out full width inside a relative layout with the default background, which becomes
 * the content view.
 */
using System;
using System.Json;
using System.Collections.Generic;

using Android.App;
using AndroidApp.ActivityExtenions;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using Android.Gestures;
using Android.Graphics;

namespace VelreVo
{
	/// <summary>
	/// Menu screen for Leave requests/confirmations
	/// </summary>
	[Activity (Label = "TTLeaveScreen", ConfigurationChanges = ConfigChanges.Orientation)]			
	public class TTLeaveScreen : TTActivity {
		protected override void OnCreate (Bundle bundle){
			
			base.OnCreate (bundle);
			
			this.SetTitle(TTLocaleHelper.getLocaleBase("leave_Label"));
			
			RelativeLayout mRelLayout = new RelativeLayout(this);			
			mRelLayout.SetBackgroundColor(TTStorageHelper.TTDefaultBackgroundColor);
			mRelLayout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent,
			                                                              ViewGroup.LayoutParams.FillParent);
			
			List<TTAdapterData> n = new List<TTAdapterData>();			
			// Starts at -1 so that the pre-increment ++row in the entry gives row 0. Adding
			// another entry with ++row would take row 1.
			int row = -1;					
			TTAdapterData data = new TTAdapterData {
				Label = TTLocaleHelper.getLocaleBase("leaveReq_Label"),
				ImageResource = Resource.Drawable.request,
				Section = 0,
				Row = ++row,
				Margin = 12,
				Clicked = new OnClick((Object sender, EventArgs e) => {
						// The request screen is started with no parameter in the holder.
						Intent i = new Intent(this, typeof(TTLeaveRequestScreen));
						this.StartActivity(i, slideIn: true);
					})			
			};
			n.Add(data);
									
			// Here the button list is passed to the constructor, instead of SetAdapterData and
			// Redraw as on the appointments menu.
			TTButtonSet btnSet = new TTButtonSet(this, n);
			btnSet.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.FillParent,
			                                                      RelativeLayout.LayoutParams.WrapContent);	
			                                                      
			mRelLayout.AddView(btnSet);
			SetContentView(mRelLayout);		
		
		
		}
	}
}
