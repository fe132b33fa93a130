/*
 * Holds the place, people and times shown on a visit card. The scheduled start and end come both
 * as DateTime values and as strings, the requested period is split into separate date and time
 * values, and latitude and longitude are kept as text.
 */
using System;

namespace AldaLin.Models
{
    /// <summary>
    /// Where and when a visit takes place, as its card shows it.
    /// </summary>
    public class AddressInfoModel
    {
        public string Address { get; set; }
        public string LabName { get; set; }
        public string UserName { get; set; }
        public string SiteLocation { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public DateTime FullDateTime { get; set; }
        public string SceduleDateTime { get; set; }
        public DateTime EndFullDateTime { get; set; }
        public string EndDateTime { get; set; }
        public DateTime RequestStartDate { get; set; }
        public DateTime RequestStartTime { get; set; }
        public DateTime RequestEndDate { get; set; }
        public DateTime RequestEndTime { get; set; }
    }
}
