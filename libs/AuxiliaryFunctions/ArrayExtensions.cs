namespace AuxiliaryFunctions
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Exchanges the elements at index1 and index2, e.g. the settings of two cameras.
        /// </summary>
        public static void SwapElements<T>(this T[] array, int index1, int index2)
        {
            T element = array[index1];
            array[index1] = array[index2];
            array[index2] = element;
        }
    }
}
