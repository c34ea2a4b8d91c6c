/*
 * Driver callback that reads the watched property as text and tells the Camera passed as user data
 * when it switches between present and absent.
 */
namespace JalbeNix.MV.BlueFox
{
    using mv.impact.acquire;
    using JalbeNix.Vision.Enums;

    internal class DeviceStatusCallback : ComponentCallback
    {
        private bool? isPresent;

        public DeviceStatusCallback(object pUserData) : base(pUserData) { }

        public override void execute(Component c, object pUserData)
        {
            Property prop = new Property(c.hObj);

            // isPresent starts null, so the first call always notifies; later calls notify only on
            // a change, e.g. Present, Present, Absent gives two notifications.
            var lastState = isPresent;
            isPresent = prop.readS().ToLower() == "present";
            var lastStateEqualsCurrentState = lastState == isPresent;
            if (!lastStateEqualsCurrentState)
            {
                (pUserData as Camera).NotifyDeviceStatusChanged(isPresent ?? false ? DeviceStatus.Present : DeviceStatus.Absent);
            }
        }
    }
}
