/*
 * Reports whether the phone currently has a usable network by checking which kind of network
 * interface is active. Only wired, Wi-Fi and the two mobile broadband kinds count as connected.
 */
using System;
using Microsoft.Phone.Net.NetworkInformation;

namespace ZENDENEX.API.http
{
    /// <summary>
    /// 功能描述:Net连接判断
    /// </summary>
    public class NetConnection
    {
        public static bool HaveConnection()
        {
            bool haveConnection;
            try
            {
                // Any interface type not listed below, such as a new or unknown kind, goes to the
                // default branch and counts as no connection.
                switch (NetworkInterface.NetworkInterfaceType)
                {
                    case NetworkInterfaceType.None:
                        haveConnection = false;
                        break;
                    case NetworkInterfaceType.Ethernet:
                    case NetworkInterfaceType.Wireless80211:
                    case NetworkInterfaceType.MobileBroadbandCdma:
                    case NetworkInterfaceType.MobileBroadbandGsm:
                        haveConnection = true;
                        break;
                    default:
                        haveConnection = false;
                        break;
                }
            }
            catch (Exception)
            {
                // If reading the interface type throws, the result is false, so callers only ever
                // see a plain yes or no.
                haveConnection = false;
            }
            return haveConnection;
        }


    }
}
