/*
 * Builds an IP address group from a single string posted by the client. GetIPAddressGroupData
 * splits the string on "~~" into an id, an enabled flag, a name and a JSON array of ranges. It
 * deserializes the array into JsonIPData items and fills a new group or one with the given id,
 * replacing its ranges with those items. Malformed input returns null or throws, depending on
 * which part fails.
 */
using System;
using System.Collections;  // ReSharper disable once RedundantUsingDirective - used by devs (ReSharper works differently on buildbot)
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web.Script.Serialization;
using ValteMex.Logging;
using ValteMex.Orion.NetFlow;

namespace ValteMex.Netflow.Web.UI
{
    /// <summary>
    /// The field names must match the posted JSON member names for the data-contract serializer to
    /// fill them.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class JsonIPData
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ipType;
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string startIP;
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string endIP;
    }

    public static class IPGroupsUtils
    {
        public static Orion.NetFlow.IPAddressGroup GetIPAddressGroupData(string pData)
        {
            var log = new Log();
            log.Debug(pData);
            if (pData == null || pData == string.Empty)
                return null;
            string[] separator = { "~~" };
            string[] ipParamArr = pData.Split(separator, StringSplitOptions.None);
            // Exactly four parts are required, so a name that contains "~~" also makes this return
            // null.
            if (ipParamArr.Length != 4)
                return null;
            // process the IP Address Group parameters
            string groupId = ipParamArr[0];
            string enabled = ipParamArr[1];
            string name = ipParamArr[2];
            string ipArr = ipParamArr[3];
            // The JSON text is encoded as UTF-16 bytes, which DataContractJsonSerializer reads by
            // detecting the encoding.
            MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(ipArr));
            DataContractJsonSerializer deseralizer = new DataContractJsonSerializer(typeof(List<JsonIPData>));
            ms.Position = 0;
            List<JsonIPData> ipData = (List<JsonIPData>)deseralizer.ReadObject(ms);
            ms.Close();

            // this webservice API is also called for an add new ip address group request
            // id will be 0 if it is being called for an add new ip address group request
            if (groupId != null)
            {
                int groupIdConverted = Convert.ToInt32(groupId);
                Orion.NetFlow.IPAddressGroup ipGroup;
                // An id of 0 makes a group with no id, so IsNew is true. Convert.ToInt32 throws on
                // text that is not a number, and Boolean.Parse throws on anything but "true" or
                // "false".
                if (groupIdConverted == 0)
                {
                    ipGroup = new Orion.NetFlow.IPAddressGroup();
                    ipGroup.Enabled = Boolean.Parse(enabled);
                }
                else
                {
                    ipGroup = new Orion.NetFlow.IPAddressGroup(groupIdConverted);
                    ipGroup.Enabled = Boolean.Parse(enabled);
                }
                ipGroup.Name = name;
                ipGroup.Ranges.Clear();
                foreach (var ip in ipData)
                {
                    NetflowIPAddress ipAddressFrom = NetflowIPAddress.FromString(ip.startIP);
                    // An empty end address makes a one-address range whose start equals its end.
                    if (ip.endIP == "")
                        ip.endIP = ip.startIP;
                    NetflowIPAddress ipAddressTo = NetflowIPAddress.FromString(ip.endIP);
                    Orion.NetFlow.Range range = new Orion.NetFlow.Range(ipAddressFrom, ipAddressTo);
                    ipGroup.Ranges.Add(range);
                }

                return ipGroup;
            }

            return null;
        }
    }
}
