/*
 * Four string constants naming item dropdown lists; the first two match
 * ServiceValidationDropDowns' values.
 */
namespace Excel.Models.Upload
{
    public class ItemValidationDropDowns
    {
        public const string BillingGroups = "BillingGroup";

        public const string ProductCode = "ProductCode";

        public const string PricingType = "PricingType";
        public const string SalesUOM = "SalesUOM";
    }

}
