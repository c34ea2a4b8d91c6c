/*
 * How often entries go to the protocol, from every measurement down to disabled.
 */
namespace TubeContracts.Enums
{
    public enum DistanceMonitoringProtocolEntryFrequency
    {
        AllMeasurements,
        HalfOfGoods,
        ThirdOfGoods,
        QuarterOfGoods,
        FifthOfGoods,
        TenthOfGoods,
        DefectsOnly,
        Disabled
    }
}
