/*
 * Holds the lookup tables for a service price list template, each mapping an id to a display name.
 * Every table starts empty, so callers and object initialisers can add entries without creating
 * the dictionary first. In the tests, CheckTheSimpleDataExistance compares uploaded cell text
 * against the values of these tables, and it reports a row whose text matches no value.
 */
using System.Collections.Generic;

namespace Excel.Models.Upload
{
    public class ServicePriceLIstTemplateDropDownData
    {
        public Dictionary<long, string> BillingGroup { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, string> ProductCode { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, string> AccomodationClass { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, string> SupervisoryLevel { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, string> Specialties { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, string> EpisodeType { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, string> OperationClassification { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, string> Day { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, string> Time { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, string> Device { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, string> Nationality { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, string> Location { get; set; } = new Dictionary<long, string>();
        /// <summary>
        /// In the tests the values here are codes such as D01, and a cell holding a physician name
        /// fails the check with a hint to enter the code.
        /// </summary>
        public Dictionary<long, string> Physician { get; set; } = new Dictionary<long, string>();
    }
}
