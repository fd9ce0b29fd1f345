/*
 * Holds a list row and section position, a Booking and a click callback, and can copy itself.
 */
using System;

namespace VelreVo
{
    public class TTBookingListData : System.ICloneable
    {
        public delegate void OnClick(TTBookingListData d);
        public int row;
        public int section;

        public TTBookingListData.OnClick onClick;
        public Booking boeking;

        /// <summary>
        /// Copies all four fields by plain assignment into a new instance; none of them is cloned
        /// in turn.
        /// </summary>
        public object Clone()
        {
            return new TTBookingListData
            {
                boeking = this.boeking,
                onClick = this.onClick,
                row = this.row,
                section = this.section
            };
        }
    }
}
