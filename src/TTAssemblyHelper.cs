/*
 * Finds the installed app's build date from the modification time of the classes.dex entry inside
 * its package archive. That time is read from the entry after the archive is closed, then
 * converted from a Java timestamp.
 */
using System;

using Java.Util.Zip;
using Android.Content.PM;
using Android.Content;

namespace VelreVo
{
    public static class TTAssemblyHelper
    {
        public static DateTime RetrieveBuildDate(Context c)
        {            
            ApplicationInfo ai = c.PackageManager.GetApplicationInfo(c.PackageName, 0);
            ZipFile z = new ZipFile(ai.SourceDir);

            ZipEntry ze = z.GetEntry("classes.dex");
            z.Close();

            return TTDateHelper.JavaTimeStampToDateTime(ze.Time);
        }
    }   
}
