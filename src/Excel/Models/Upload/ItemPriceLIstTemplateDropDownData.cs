/*
 * Holds the lookup tables for an item price list template, each mapping an id to a display name.
 * Every table starts empty, so callers can add entries straight away.
 */
using System.Collections.Generic;

namespace Excel.Models.Upload
{
    public class ItemPriceLIstTemplateDropDownData
    {
        public Dictionary<long, string> BillingGroup { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, string> ProductCode { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, string> PricingType { get; set; } = new Dictionary<long, string>();
        public Dictionary<long, string> SalesUOM { get; set; } = new Dictionary<long, string>();
    }
}
