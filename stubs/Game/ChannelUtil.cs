// Stand-in for the client's payment channel: orders get an id; no payment is ever made.
// Left empty: ExecWebPay (billing: the web payment is not opened and answers unpaid; src reads no answer).
using System;

public static class ChannelUtil
{
    public static string GenerateOrder(uint awardId, bool isTest)
    {
        return awardId + "_" + Guid.NewGuid().ToString("N");
    }

    // Unpaid: the web payment is not opened.
    public static bool ExecWebPay(string url, float money, uint awardId, string name, string applicationName, object channelType)
    {
        return false;
    }
}
