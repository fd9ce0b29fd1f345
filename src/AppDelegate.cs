/*
 * Holds the application context in a static field, captured when the Android application object is
 * created, so any code can reach the context and its resources without an activity at hand. The
 * two static getters return a usable value only after OnCreate has run.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Content.Res;

namespace VelreVo
{
    [Application(Label="@string/ApplicationName", Icon="@drawable/icon", Debuggable=false)]
    public class AppDelegate : Application
    {
        #region ctor
        public AppDelegate(IntPtr handle, JniHandleOwnership transfer) :
            base(handle, transfer)
        {
                        
        }
        #endregion

        #region public static functions

        public static Android.Content.Res.Resources GetResources()
        {
            // Dereferences mContext, so calling this before OnCreate fails.
            return AppDelegate.mContext.Resources;
        }
        public static Android.Content.Context GetAppContext()
        {
            return AppDelegate.mContext;
        }

        #endregion

        #region override

        public override void  OnCreate()
        {
 	        base.OnCreate();
            AppDelegate.mContext = this.ApplicationContext;
        }
        #endregion

        #region private vars
        private static Android.Content.Context mContext;
        #endregion
    }
}
