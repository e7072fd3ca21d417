/*
 * Contract for reading the device's info resource and posting new values to it, both addressed by
 * the device's IP address.
 */
using Client.IssueArea.Models;
using RestSharp;
using System.Net;

namespace Client.IssueArea.Interfaces
{
    public interface IPlatformClient
    {
        /// <param name="ipAddress">Contoh: 192.168.1.1</param>
        /// <param name="extendedLogging">Default: true</param>
        RestResponse<PlatformResponse> GetInfo(IPAddress ipAddress, bool extendedLogging = true);

        /// <param name="ipAddress">Contoh: 192.168.1.1</param>
        RestResponse SetInfo(IPAddress ipAddress, PlatformParam info);
    }
}
