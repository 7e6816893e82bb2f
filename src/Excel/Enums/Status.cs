/*
 * Upload outcome codes one to seven, and a status enum whose only member, Error, is zero.
 */
namespace Excel.Enums
{
    public enum UploadResult
    {
        Success = 1,
        Failure = 2,
        WrongFile = 3,
        EmptyExcel = 4,
        NotSameFile = 5,
        NeedToReview = 6,
        ExceedMaxLength = 7
    }
    public enum Status
    {
        Error = 0
    }
}
