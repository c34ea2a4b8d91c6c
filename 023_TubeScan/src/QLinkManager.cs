/*
 * Controls the QLinkNAS host. The singleton takes the host's IPv4 address from the target of the
 * orders directory's symbolic link. If no address is found, every public method does nothing,
 * except that ReadAddressInfo marks the public address as local. Commands run by starting the
 * configured communication program with a login argument built from that address and the command,
 * with standard input and output redirected. ReadAddressInfo queries each configured network
 * device, stores the host's own MAC for the wake-on-LAN in StartQLinkNAS, and publishes the
 * address of another host. ShutDownQLinkNAS runs the configured shutdown command.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using AuxiliaryFunctions.IO;
using Brilato.Core;
using Brilato.Core.SystemSettings.QLink;
using NLog;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeSystem;
using static JalbeNix.ServiceRegistry.ServiceExtensions;

namespace TubeScan
{
    class QLinkManager
    {
        static QLinkManager instance = null;

        private string ip_address = string.Empty;

        static Logger logger = LogManager.GetCurrentClassLogger();

        public static QLinkManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new QLinkManager();
                }

                return instance;
            }
        }

        private QLinkManager()
        {
            try
            {
                // The address is taken only when the link target parses as a URI with an IPv4
                // host, such as a UNC path. A null target, a target without an IPv4 host, or any
                // exception leaves ip_address empty.
                string qlinkDirectory = SymbolicLink.GetTarget(nqDirectory.PathOrders);
                if( qlinkDirectory != null )
                {
                    Uri uri = null;
                    if( Uri.TryCreate(qlinkDirectory, UriKind.RelativeOrAbsolute, out uri) && uri.HostNameType == UriHostNameType.IPv4 && !string.IsNullOrWhiteSpace(uri.Host) )
                    {
                        ip_address = uri.Host;
                        logger.Info("Found IP-Address {0} for QLinkNAS startup and shutdown.", ip_address);
                    }
                    else
                    {
                        logger.Warn("Couldn\'t evaluate IP-Address of QLinkNAS. Usingdefault Address {0} for startup and shutdown", ip_address);
                    }
                }
            }
            catch (Exception reason)
            {
                logger.Warn(reason, "Couldn\'t evaluate IP-Address of QLinkNAS. Usingdefault Address {0} for startup and shutdown", ip_address);
            }
        }

        public void StartQLinkNAS()
        {
            if (!FoundQLink)
                return;

            try
            {
                // The MAC comes from QLinkConfig.MacAddress, which ReadAddressInfo writes; while
                // it is empty, no wake-up is sent.
                if (!string.IsNullOrWhiteSpace(QLinkConfig.MacAddress))
                    WOL.WakeUp(QLinkConfig.MacAddress, ip_address);
            }
            catch (Exception reason2)
            {
                logger.Warn(reason2, "Error sending WOL Package to QLinkNAS");
                return;
            }
        }

        public void ShutDownQLinkNAS()
        {
            if (!FoundQLink)
            {
                return;
            }

            // Skipped when GD.Production.GotoOSOnExit is set or ShutdownNas is off.
            if (!GD.Production.GotoOSOnExit && QLinkConfig.ShutdownNas)
            {
                try
                {
                    Process process = ExecuteQLinkCommand(QLinkConfig.ShutDownCommand);
                    // Waits at most one second. A slower command is left running and only a
                    // warning is logged.
                    if (process.WaitForExit(1000))
                    {
                        logger.Info("QLinkNAS shutdown stopped with exitcode \'{0}\'.", process.ExitCode);
                    }
                    else
                    {
                        logger.Warn("QLinkNAS shutdown took too long. Not waiting any longer for exit code. Please double check whether QLinkNAS is going down.");
                    }
                }
                catch (Exception reason)
                {
                    logger.Warn(reason, "Error calling QLinkNAS shutdown.");
                }
            }
        }

        /// <summary>
        /// Holds one device's query result; the name comes from running NSLookupCommand on that IP.
        /// </summary>
        struct HostInfo
        {
            public string IP;
            public string MAC;
            public string Name;
        }

        public void ReadAddressInfo()
        {
            if (!FoundQLink)
            {
                QLinkConfig.PublicQLinkIPAddress = "local";
                return;
            }

            string mac, ip, name;

            var hosts = new Dictionary<string, HostInfo>();
            // Each comma-separated entry is a device name that is passed into NetworkInfoCommand.
            string[] devices = QLinkConfig.NetworkDevices.Split(',');
            foreach (string device in devices)
            {
                ReadDeviceAddressInfo(device, out mac, out ip);
                ReadAddressName(ip, out name);
                // Entries are keyed by IP, so devices reporting the same IP overwrite each other,
                // and all devices without an IP share the empty key.
                hosts[ip] = new HostInfo { IP = ip, MAC = mac, Name = name };
            }

            // The device whose IP is the QLinkNAS address supplies the MAC used for wake-on-LAN
            // and is not published.
            if (hosts.ContainsKey(ip_address))
            {
                QLinkConfig.MacAddress = hosts[ip_address].MAC;
                hosts.Remove(ip_address);
            }

            // A device without an IP marks the public address as "unconnected", but a remaining
            // host below then overwrites that.
            if (hosts.ContainsKey(string.Empty))
            {
                QLinkConfig.PublicQLinkIPAddress = "unconnected";
                hosts.Remove(string.Empty);
            }

            if (hosts.Count > 0)
            {
                // Takes whichever key the dictionary yields first. Example: with devices
                // "eth0,eth1", where eth0 reports the QLinkNAS address and eth1 another IP, eth0's
                // MAC becomes MacAddress and eth1's IP, MAC and name are published. If no hosts
                // remain, the public fields keep their earlier values unless "unconnected" was
                // set.
                HostInfo firstHost = hosts[hosts.Keys.FirstOrDefault()];
                QLinkConfig.PublicQLinkIPAddress = firstHost.IP;
                QLinkConfig.PublicQLinkMacAddress = firstHost.MAC;
                QLinkConfig.PublicQLinkHostName = firstHost.Name;
            }
        }

        private void ReadDeviceAddressInfo(string device, out string macAddress, out string ipAddress)
        {
            ipAddress = string.Empty;
            macAddress = string.Empty;

            try
            {
                // NetworkInfoCommand is a format string whose {0} receives the device name.
                Process process = ExecuteQLinkCommand(string.Format(QLinkConfig.NetworkInfoCommand, device));
                try
                {
                    // Matches lines carrying "HWaddr" and "inet addr:" fields; when several lines
                    // match, the last one wins.
                    var macRegEx = new Regex("HWaddr ([0-9A-Fa-f\\:]+)");
                    var ipRegEx = new Regex("inet addr\\:([0-9\\.]+)");
                    string line;
                    // The output is read to the end before waiting for exit, so the process cannot
                    // block on a full output pipe. Read errors are swallowed, and whatever was
                    // parsed so far is kept.
                    while ((line = process.StandardOutput.ReadLine()) != null)
                    {
                        Match match = macRegEx.Match(line);
                        if (match.Success)
                        {
                            macAddress = match.Groups[1].Value;
                        }
                        match = ipRegEx.Match(line);
                        if (match.Success)
                        {
                            ipAddress = match.Groups[1].Value;
                        }
                    }
                }
                catch
                {
                }
                // The parsed values are kept whether or not the process exits within one second.
                // The outer catch turns a start failure into empty results.
                if (process.WaitForExit(1000))
                {
                    logger.Info("QLinkNAS {0} stopped with exit code \'{1}\'.", QLinkConfig.NetworkInfoCommand, process.ExitCode);
                    return;
                }

                logger.Warn("QLinkNAS {0} took too long. Not waiting for result anymore.", QLinkConfig.NetworkInfoCommand);
            }
            catch (Exception reason)
            {
                logger.Warn(reason, "Error querying device info for {0}.", device);
            }
        }

        private void ReadAddressName(string ipAddress, out string name)
        {
            name = string.Empty;

            if (string.IsNullOrWhiteSpace(ipAddress))
            {
                return;
            }

            try
            {
                Process process = ExecuteQLinkCommand(string.Format(QLinkConfig.NSLookupCommand, ipAddress));
                try
                {
                    // The pattern expects whitespace and then one space before the name; the last
                    // matching line wins.
                    Regex nameRegEx = new Regex("Name\\:\\s+ (\\S+)");
                    string line;
                    while ((line = process.StandardOutput.ReadLine()) != null)
                    {
                        Match match = nameRegEx.Match(line);
                        if (match.Success)
                        {
                            name = match.Groups[1].Value;
                        }
                    }
                }
                catch
                {
                }
                if (process.WaitForExit(1000))
                {
                    logger.Info("QLinkNAS {0} stopped with exit code \'{1}\'.", QLinkConfig.NSLookupCommand, process.ExitCode);
                    return;
                }

                logger.Warn("QLinkNAS {0} took too long. Not waiting for result anymore.", QLinkConfig.NSLookupCommand);
            }
            catch (Exception reason)
            {
                logger.Warn(reason, "Error querying device info for {0}.", ipAddress);
            }
        }

        private Process ExecuteQLinkCommand(string command)
        {
            Process process = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true,
                WorkingDirectory = nqDirectory.AssemblyDirectory,
                FileName = QLinkConfig.CommunicationCommand,
                Arguments = string.Format(QLinkConfig.Login, ip_address, command),
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            process.StartInfo = startInfo;
            logger.Info("Trying to execute {0} on QLinkNAS", command);
            process.Start();
            // A "y" line goes to the program's input right after it starts. The caller owns the
            // returned process and reads its output.
            process.StandardInput.WriteLine("y");
            return process;
        }

        private bool FoundQLink => !string.IsNullOrWhiteSpace(ip_address);
        /// <summary>
        /// Looked up on every access; it is null if the registered system settings are not a
        /// QLinkConfiguration.
        /// </summary>
        private static QLinkConfiguration QLinkConfig => Settings[SettingsType.SystemSettings] as QLinkConfiguration;
    }
}
