/*
 * Acquisition outcomes; Timeout, RestartNecessary and Overload are aliases sharing the values of
 * TimeOut, ErrorNeedsCameraRestart and ErrorOverload.
 */
namespace JalbeNix.Vision.Enums {
    public enum AcquisitionResult{
        Success,
        TimeOut,
        ErrorNeedsCameraRestart,
        ErrorOverload,
        Timeout = TimeOut,
        RestartNecessary = ErrorNeedsCameraRestart,
        Overload = ErrorOverload
    }
}
