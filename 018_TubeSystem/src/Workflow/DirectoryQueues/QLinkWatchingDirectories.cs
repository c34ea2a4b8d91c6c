/*
 * Base for sets of watched queue folders under one root path. The constructor only stores Root and
 * does not call CreateQueues. Subclasses implement CreateQueues and use CreateQueue, which places
 * each folder under Root and tags it with a machine name and a public name.
 */
using System.IO;
using TubeSystem.Objects.Orders;
using TubeStorage.Persistence;

namespace TubeSystem.Workflow.DirectoryQueues
{
    public abstract class QLinkWatchingDirectories 
    {
        /// <summary>
        /// operator line base path
        /// </summary>
        public string Root { get; private set; }


        public QLinkWatchingDirectories(string rootPath) 
        {
            this.Root = rootPath;
        }

        protected abstract void CreateQueues();

        protected WatchingDirectoryQueue<RollTicket> CreateQueue(string path,string machineName, string publicName)
        {
            var queue = new WatchingDirectoryQueue<RollTicket>(
                Path.Combine(this.Root, path), 
                1, @"OrderPart", 
                nqTubeScanVersion.TubeScanAssemblyVersion,
                machineName,
                publicName,
                FileOptions.WriteThrough);
           return queue;
        }
    }

}
