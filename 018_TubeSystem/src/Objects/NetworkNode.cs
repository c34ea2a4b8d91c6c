/*
 * Rewrites a file or share path so its host part is a numeric IP address, and classifies where
 * that path points. The constructor first replaces a symbolic link by its target. It then parses
 * the result as an absolute URI, resolves the host to an address, and writes that address over the
 * host name in the path. Each step falls back quietly: an unresolvable link keeps the path, an
 * unparsable path leaves the kind Unknown with no address, and a failed lookup leaves the host
 * name in place.
 */
using System;
using System.Linq;
using System.Net;

using AuxiliaryFunctions.IO;
using NLog;

namespace TubeSystem.Objects
{
    public class NetworkNode
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Unknown until a URI was parsed; a loopback host counts as the local machine, any other
        /// host as network.
        /// </summary>
        public LocationKind LocationKind
        {
            get
            {
                var type = LocationKind.Unknown;
                if (m_Uri != null)
                    type = m_Uri.IsLoopback ? LocationKind.LocalMachine : LocationKind.Network;
                return type;
            }
        }

        public string UNCIPPath { get; private set; }

        private Uri m_Uri;
        /// <summary>
        /// IPAddress.None means no address was resolved, and the constructor substitutes the host
        /// only when this value changed.
        /// </summary>
        private IPAddress m_IP = IPAddress.None;

        public NetworkNode()
        { }

        public NetworkNode(string path)
        {
            //Evaluate SymbolicLinks
            path = EvaluateSymbolicLink(path);

            //try to find a static ip instead of dns name
            if (Uri.TryCreate(path, UriKind.Absolute, out m_Uri))
                UpdateIPAddress();

            //Insert actual IP into path!
            if (m_IP != IPAddress.None && !String.IsNullOrWhiteSpace(m_Uri.Host))
            {
                // The search ignores case because Uri normalizes the host to lower case; only the
                // first match is replaced, and a path whose host is empty, such as a drive path,
                // is kept as it is.
                var hostIndex = path.IndexOf(m_Uri.Host, StringComparison.OrdinalIgnoreCase);
                if (hostIndex >= 0)
                    path = path.Remove(hostIndex, m_Uri.Host.Length).Insert(hostIndex, m_IP.ToString());
            }

            UNCIPPath = path;
        }

        /// <summary>
        /// Both a null target and any exception from the link lookup return the input path
        /// unchanged.
        /// </summary>
        private static string EvaluateSymbolicLink(string path)
        {
            try
            {
                var target = SymbolicLink.GetTarget(path);
                if (target != null)
                    return target;
            }
            catch
            {
                //Nothing to do, simply pass on. 
                //If this crash the computer specific settings are to blame.
            }

            return path;
        }

        private void UpdateIPAddress()
        {
            try
            {
                if (m_Uri.IsLoopback)
                {
                    m_IP = IPAddress.Loopback;
                }
                else if (m_Uri.HostNameType == UriHostNameType.IPv4)
                {
                    m_IP = IPAddress.Parse(m_Uri.Host);
                }
                else if (m_Uri.HostNameType == UriHostNameType.IPv6)
                {
                    log.Warn("Detected IPv6 address: {0}", m_Uri.Host);
                    m_IP = IPAddress.Parse(m_Uri.Host);
                }
                else
                {
                    // A host name goes to DNS, which prefers the first IPv4 entry and otherwise
                    // takes the first address of any family.
                    var ipAddress = Dns.GetHostEntry(m_Uri.Host).AddressList.FirstOrDefault(p => p.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
                    m_IP = ipAddress == null ? Dns.GetHostEntry(m_Uri.Host).AddressList[0] : ipAddress;
                }
            }
            catch (Exception e)
            {
                // Any parse or lookup error resets the address to None, so the constructor keeps
                // the host name in the path.
                m_IP = IPAddress.None;
                log.Warn(e, "Could not resolve IPv4 address from DNS name {0}", m_Uri.Host);
            }
        }
    }
}
