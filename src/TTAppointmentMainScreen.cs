/*
 * Builds the appointments menu with one button per feature the user is authorised for. Own
 * appointments open the list screen with an empty parameter, which it reads as the
 * own-appointments view. Other employees' appointments open TTMultiEmpScreen without a parameter.
 * When neither permission is set, the button set is shown with no entries.
 */
using System;
using System.Collections.Generic;
using System.Json;

using Android.App;
using AndroidApp.ActivityExtenions;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace VelreVo
{
	[Activity (Label = "AppointmentMainScreen", ConfigurationChanges = ConfigChanges.Orientation)]			
	public class TTAppointmentMainScreen : TTActivity
	{
		TTButtonSet btnSet;
		RelativeLayout rel_Lay ;
		protected override void OnCreate (Bundle bundle){
			
			base.OnCreate (bundle);
			
			this.SetTitle(TTLocaleHelper.getLocaleBase("appointment_Label"));	
			
			rel_Lay = new RelativeLayout(this);
			rel_Lay.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);
			rel_Lay.SetBackgroundColor(TTStorageHelper.TTDefaultBackgroundColor);
			
			btnSet = new TTButtonSet(this);
			List<TTAdapterData> content = new List<TTAdapterData>();

			btnSet.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.FillParent, RelativeLayout.LayoutParams.WrapContent);
			
			// enghage actual add to menu based on auth level			
			int row = 0;				
			
			// Own Appointments
			if (TTStorageHelper.authorizePersonAppoint)
			{
				TTAdapterData data = new TTAdapterData { Label = TTLocaleHelper.getLocaleBase("myAppointment_Label"), Row = row, Margin = 12,
						Clicked = new OnClick((Object sender, EventArgs e) => {
							Intent i = new Intent (this.BaseContext, typeof(TTAppointmentListScreen ));							
							// create parameter
							
							TTAppointListParameters parameter = new TTAppointListParameters();
							TTActivityParameterHolder.Parameter = parameter;	
									
							this.StartActivity(i, slideIn: true);							
						})
					};
				row++;
				content.Add(data);
			}
										
			// Other appointments
			if(TTStorageHelper.authorizeOtherAppoint){
				TTAdapterData data = new TTAdapterData{
						Label = TTLocaleHelper.getLocaleBase("otherEmp_Label"), Row = row,
						Clicked = new OnClick((Object sender, EventArgs e) => {
							// This button sets no parameter; it opens the employee screen
							// directly.
							Intent i = new Intent(this.BaseContext, typeof(TTMultiEmpScreen));
							this.StartActivity(i, slideIn: true);
						})			
					};
				row++;
				content.Add(data);	
			}
			
			btnSet.SetAdapterData(content);
			btnSet.Redraw();
			    			
			rel_Lay.AddView (btnSet);
			SetContentView (rel_Lay);
		}
	}												
}
