/*
 * Read-only stripe count exposed by an implementing type.
 */
namespace JalbeNix.Vision.Contracts
{
    public interface IStripeInfo
    {
        int StripeCount { get; }
    }
}
