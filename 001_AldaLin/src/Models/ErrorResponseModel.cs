namespace AldaLin.Models
{
    /// <summary>
    /// What a failed call hands to the error handler that a request provider method takes.
    /// </summary>
    public class ErrorResponseModel
    {
    }
}
