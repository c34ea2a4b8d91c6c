/*
 * Declares shared types with no executable logic: form callback delegates taking an owner and the
 * form itself, an I2C operation delegate with its operation and register-address enums, a
 * localized overlay choice and a debug interface.
 */
using System.Windows.Forms;
using TubeContracts.Localization;

namespace TubeForms
{
    public delegate void FormAction(Form OwnerForm, Form Self);

    /// <summary>
    /// Same shape as FormAction, but the owner must be an nqCreateReportWindow rather than any
    /// Form.
    /// </summary>
    public delegate void FormAction2(nqCreateReportWindow OwnerForm, Form Self);

    /// <summary>
    /// Use for signaling usage
    /// </summary>
    public enum I2COperationType
    {
        i2cRead,
        i2cWrite,
        i2cRegisterRead
    }

    /// <summary>
    /// definition of Address15chmodule and Temperature modules
    /// </summary>
    /// <returns>Return 0 if operation was successful</returns>
    public delegate int I2COperation(I2COperationType operationType, JalbeNix.Controller.V3.AddressNames v3Address,
        RegisterAdressType registerAdressType,
        bool writeDontWait, byte slaveDeviceAdress, int slaveRegisterAdress,
        bool disableRewrite, ref ushort readWriteData);

    /// <summary>
    /// Numbered explicitly, so the underlying values 0, 1 and 2 stay fixed if members are
    /// reordered.
    /// </summary>
    public enum RegisterAdressType
    {
        ratNone = 0,
        rat8Bit = 1,
        rat16Bit = 2
    }

    /// <summary>
    /// Display text for each member comes from its resource key in TubeResources.UserMessages.
    /// </summary>
    internal enum LiveOverlay
    {
        [LocalizedDescription("LIVE_OVERLAY_NONE", typeof(TubeResources.UserMessages))]
        None,
        [LocalizedDescription("LIVE_OVERLAY_REFERENCE", typeof(TubeResources.UserMessages))]
        Reference,
        [LocalizedDescription("LIVE_OVERLAY_AVERAGING", typeof(TubeResources.UserMessages))]
        Averaging,
        [LocalizedDescription("LIVE_OVERLAY_FEATURES", typeof(TubeResources.UserMessages))]
        Features
    }

    // Use to access the guzzlers view methods
    public interface ITSDebug
    {
        void SaveDebugImages(int count);

        void GenerateDebugDefects(int count);
    }
}
