namespace TubeHardware
{
    public partial class nqEye
    {
        /// <summary>
        /// The version of the uEye driver's .NET library.
        /// </summary>
        public static string GetDLLVersion()
        {
            return "uEye DLL " + typeof(global::uEye).Assembly.GetName().Version;
        }

        /// <summary>
        /// The cameras the uEye driver finds attached; without real cameras, the simulated ones,
        /// as many as expected.
        /// </summary>
        public static int GetNumberOfCameras(bool realCameras, int numberOfCamerasExpected)
        {
            if (!realCameras)
            {
                return numberOfCamerasExpected;
            }

            var list = new global::uEye.UEYE_CAMERA_LIST();
            return global::uEye.GetCameraList(ref list) == Native.IS_SUCCESS ? (int)list.dwCount : 0;
        }
    }
}
