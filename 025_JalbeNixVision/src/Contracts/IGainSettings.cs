/*
 * Gain controls: a master gain, a boost switch and red, green and blue gains.
 */
namespace JalbeNix.Vision.Contracts
{
    public interface IGainSettings
    {
        int MasterGain { get; set; }
        bool BoostEnabled { get; set; }
        int RedGain { get; set; }
        int GreenGain { get; set; }
        int BlueGain { get; set; }
    }
}
