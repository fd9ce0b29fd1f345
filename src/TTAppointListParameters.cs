/*
 * Activity parameter holding only empIDList, an integer list that starts null unless assigned.
 */
using System.Collections.Generic;
using System.Json;
using AndroidApp.ActivityExtenions;

namespace VelreVo
{
    class TTAppointListParameters : TTActivityParameter
    {
        public List<int> empIDList;

        public TTAppointListParameters()
        {
        }
    }
}
