using System;
using System.IO;
using System.ServiceModel;

namespace RemotableObjects.WcfService.Implementation
{
    /// <summary>
    /// Runs the program's handler of a service event.
    /// </summary>
    internal static class ProgramAnswer
    {
        /// <summary>
        /// The stream the program's handler writes, from its beginning (the handlers leave it at
        /// its end); a fault to the client when the program has no handler.
        /// </summary>
        internal static Stream Read(Func<Stream> handler, string what)
        {
            if (handler == null)
            {
                throw new FaultException($"TubeScan serves no {what}.");
            }
            Stream data = handler();
            data.Position = 0;
            return data;
        }
    }
}
