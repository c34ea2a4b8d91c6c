namespace Brilato.Core
{
    public static partial class GD
    {
        /// <summary>
        /// Image memory shared by the camera logic and the inspection. The program replaces it by
        /// one of the stripe size once the cameras are known (a field: it is disposed by ref).
        /// </summary>
        public static tsMemory Memory = new tsMemory();
    }
}
