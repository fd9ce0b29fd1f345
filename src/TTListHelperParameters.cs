/*
 * Bundles the settings a TTListHelperScreen lookup needs and passes them as a TTActivityParameter:
 * the title, the ListType dataset, the favorites flag, the return format, the currently set actID,
 * prjID and custID, and which query to load. The OnSelected delegate in selected is how the chosen
 * item gets back to the caller.
 */
using System;
using System.Json;
using AndroidApp.ActivityExtenions;

namespace VelreVo
{
    class TTListHelperParameters : TTActivityParameter
    {
        /// <summary>
        /// The override title used as textview title on the TTListHelperScreen.
        /// </summary>
        public String _title;
        /// <summary>
        /// The ListType setting determining what dataset is being manipulated. 
        /// </summary>
        public ListType setting;
        /// <summary>
        /// Determines whether a lookup must return favorites or all.
        /// </summary>
        public Boolean favorite;
        /// <summary>
        /// The OnSelected delegate handle to return the selected item to.
        /// </summary>
        public TTListHelperScreen.OnSelected selected;
        /// <summary>
        /// The Boolean to determine whether or not the value must return the [ID - Description] format or just the [Description].
        /// </summary>
        public Boolean infoReturn;
        /// <summary>
        /// The String to determine the currently set ActID.
        /// </summary>
        public String actID;
        /// <summary>
        /// The String to determine the currently set PrjID.
        /// </summary>
        public String prjID;
        /// <summary>
        /// The String to determine the currently set CustID.
        /// </summary>
        public String custID;
        /// <summary>
        /// If true the default query will be loaded (faster) or the query needed for typing.
        /// </summary>
        public Boolean completeFull;

        /// <summary>
        /// Leaves every field at its default: null strings and delegate, false flags, and the zero
        /// value of ListType.
        /// </summary>
        public TTListHelperParameters()
        {
        }

        /// <summary>
        /// The arguments come in a different order from the fields: full comes before actID, prjID
        /// and custID and is stored in completeFull.
        /// </summary>
        public TTListHelperParameters(String _title, ListType setting, Boolean favorite, TTListHelperScreen.OnSelected selected, Boolean infoReturn, Boolean full, String actID, String prjID, String custID)
        {
            this._title = _title;
            this.setting = setting;
            this.favorite = favorite;
            this.selected = selected;
            this.infoReturn = infoReturn;
            this.actID = actID;
            this.prjID = prjID;
            this.custID = custID;
            this.completeFull = full;
        }
    }
}
