using System;
using System.Threading.Tasks;

namespace JalbeNix.MV
{
    /// <summary>
    /// Tells the test console to stop: a key press at a terminal, or, with redirected input, the
    /// next line or the end of the input. The request stays pending once made, as an unread key
    /// does.
    /// </summary>
    internal static class StopRequest
    {
        private static Task<string> nextLine;

        public static bool IsPending
        {
            get
            {
                if (!Console.IsInputRedirected)
                {
                    return Console.KeyAvailable;
                }

                // Read in the background, so polling never blocks; ReadLine returns null at the
                // end of the input.
                if (nextLine == null)
                {
                    nextLine = Task.Run(() => Console.In.ReadLine());
                }

                return nextLine.IsCompleted;
            }
        }
    }
}
