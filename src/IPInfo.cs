using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace LiveSupport
{
    /// <summary>
    /// Where an IPv4 address is, from the ranges of iprange.txt beside the program: one range a
    /// line, "start_ip,end_ip,country,city", both ends included. An address in no range, or no
    /// IPv4 address at all, has an empty CountryAndCity.
    /// </summary>
    public class IPInfo
    {
        private class Range
        {
            public uint Start;
            public uint End;
            public string Location;
        }

        private static List<Range> _ranges;

        /// <summary>"Country, City", as in "Local, Loopback".</summary>
        public readonly string CountryAndCity = "";

        public IPInfo(string ip)
        {
            uint value;
            if (!TryToNumber(ip, out value))
                return;
            foreach (Range r in LoadRanges())
            {
                if (value >= r.Start && value <= r.End)
                {
                    CountryAndCity = r.Location;
                    return;
                }
            }
        }

        private static bool TryToNumber(string ip, out uint value)
        {
            value = 0;
            IPAddress address;
            // IPAddress also reads "10" or "1.2" as IPv4, so only dotted quads are taken.
            if (ip == null || ip.Split('.').Length != 4 || !IPAddress.TryParse(ip.Trim(), out address)
                || address.AddressFamily != AddressFamily.InterNetwork)
                return false;
            byte[] b = address.GetAddressBytes();
            value = ((uint)b[0] << 24) | ((uint)b[1] << 16) | ((uint)b[2] << 8) | b[3];
            return true;
        }

        private static List<Range> LoadRanges()
        {
            if (_ranges != null)
                return _ranges;
            var ranges = new List<Range>();
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iprange.txt");
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split(',');
                Range r = new Range();
                if (parts.Length != 4 || !TryToNumber(parts[0], out r.Start) || !TryToNumber(parts[1], out r.End))
                    continue;
                r.Location = parts[2].Trim() + ", " + parts[3].Trim();
                ranges.Add(r);
            }
            _ranges = ranges;
            return _ranges;
        }
    }
}
