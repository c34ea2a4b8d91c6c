using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace AuxiliaryFunctions.IO
{
    /// <summary>
    /// Wake-on-LAN: the magic packet (6 bytes 0xFF, then the MAC address 16 times) sent by UDP to
    /// port 9.
    /// </summary>
    public static class WOL
    {
        public const int Port = 9;

        /// <summary>
        /// Wakes the machine with the MAC address macAddress ("00:11:22:33:44:55", '-' or no
        /// separators also). The packet goes to the broadcast address and, when ipAddress is one,
        /// to ipAddress too. Throws FormatException for a MAC address that is not 6 bytes.
        /// </summary>
        public static void WakeUp(string macAddress, string ipAddress)
        {
            byte[] packet = MagicPacket(macAddress);
            using (var client = new UdpClient())
            {
                client.EnableBroadcast = true;
                client.Send(packet, packet.Length, new IPEndPoint(IPAddress.Broadcast, Port));
                if (IPAddress.TryParse(ipAddress ?? string.Empty, out IPAddress address))
                {
                    client.Send(packet, packet.Length, new IPEndPoint(address, Port));
                }
            }
        }

        public static byte[] MagicPacket(string macAddress)
        {
            string hex = new string((macAddress ?? string.Empty).Where(c => c != ':' && c != '-' && c != '.' && !char.IsWhiteSpace(c)).ToArray());
            if (hex.Length != 12)
            {
                throw new FormatException("Not a MAC address: " + macAddress);
            }
            byte[] mac = Enumerable.Range(0, 6).Select(i => byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber)).ToArray();
            return Enumerable.Repeat((byte)0xFF, 6).Concat(Enumerable.Range(0, 16).SelectMany(i => mac)).ToArray();
        }
    }
}
