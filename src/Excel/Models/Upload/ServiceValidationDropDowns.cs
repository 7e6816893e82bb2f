/*
 * Thirteen string constants naming service dropdown lists. Several member names differ from their
 * values, for example BillingGroups is "BillingGroup", Accomodations is "AccomodationClass" and
 * Supervisory is "SupervisoryLevel", so anything matching against these must compare the values,
 * not the member names.
 */
namespace Excel.Models.Upload
{
    public static class ServiceValidationDropDowns
    {
        public const string BillingGroups = "BillingGroup";

        public const string ProductCode = "ProductCode";



        public const string Accomodations = "AccomodationClass";

        public const string Supervisory = "SupervisoryLevel";

        public const string Specialties = "Specialties";

        public const string EpisodeType = "EpisodeType";

        public const string OperationClassification = "OperationClassification";

        public const string Day = "Day";

        public const string Time = "Time";

        public const string Device = "Device";

        public const string Nationality = "Nationality";

        public const string Location = "Location";

        public const string Physician = "Physician";
    }
}
