/*
 * Response body holding just an error message text.
 */
namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public class ErrorResponse
    {
        public string Error;
    }
}
