/*
 * Activity parameter for a setting screen, ending in an OnCompleted callback.
 */
using AndroidApp.ActivityExtenions;
using System;

namespace VelreVo
{
    internal class TTSettingHelperParameters : TTActivityParameter
    {
        /// <summary>
        /// MaxDate and MinDate start at the full DateTime range until set.
        /// </summary>
        public DateTime MaxDate = DateTime.MaxValue;
        public DateTime MinDate = DateTime.MinValue;
        public SettingType settingType;
        public string Tag;
        public string Title;
        public string PreText;
        public OnCompleted onComplete;
    }
}
