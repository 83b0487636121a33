using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using ValteMex.IPAM.BusinessObjects;

namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// IPAM entity SNMP creadential
    /// </summary>
    public class IPAMEntitySNMPCred : ProxyEntity<ValteMex.IPAM.Contract.Service.IIpamSnmpCredProxy>
    {
        internal IPAMEntitySNMPCred(IpamClientProxy proxy)
            : base(proxy) { }

        /// <summary>
        /// Add a SNMP Credentials entry
        /// 
        /// Sets SNMPCred.CredId if add successful and resets IsDirty on successful add
        /// </summary>
        /// <param name="cred">
        /// The SNMPCred to add, it may not be null
        /// </param>
        /// <returns>
        /// On success returns the CredId of the new credential
        /// </returns>
        /// <exception cref="ArgumentNullException">if <paramref name="cred"/> is null</exception>
        /// <exception cref="InvalidOperationException">if <paramref name="cred"/> has already been added</exception>
        public int Add(SNMPCred cred)
        {
            if (cred == null)
                throw new ArgumentNullException("cred must not be null");
            // An object that already has a CredId must go through Update; adding it again is
            // refused.
            if (!cred.IsNew)
                throw new InvalidOperationException("cred indicates that it already exists");

            int result = BizLayer.Add(cred);
            // Only a non-negative result counts as success; on failure CredId and IsDirty stay as
            // they were.
            if (result >= 0)
            {
                cred.CredId = result;
                cred.IsDirty = false;
            }

            return result;
        }


        /// <summary>
        /// Update a SNMP Credential
        /// 
        /// Resets SNMPCred.IsDirty on success
        /// </summary>
        /// <param name="cred">
        /// The SNMPCred to update
        /// </param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        /// <exception cref="ArgumentNullException">if <paramref name="cred"/> is null</exception>
        /// <exception cref="InvalidOperationException">if <paramref name="cred"/> hasn't been added</exception>
        public bool Update(SNMPCred cred)
        {
            if (cred == null)
                throw new ArgumentNullException("cred must not be null");
            if (cred.IsNew)
                throw new InvalidOperationException("cred must first be added before it can be modified");

            bool result = BizLayer.Update(cred);

            if (result)
                cred.IsDirty = false;

            return result;
        }

        /// <summary>
        /// Delete the specified SNMP Credential from the database.
        /// </summary>
        /// <param name="CredId">
        /// The CredId that identifies a credential
        /// </param>
        public bool Delete(int CredId)
        {
            // Unlike group deletion, zero is accepted here as a credential id.
            if (CredId < 0)
                throw new ArgumentOutOfRangeException("CredId must not be less than zero");
            
            return BizLayer.Delete(CredId);
        }

        /// <summary>
        /// Delete all specified SNMP Credentials from the database.
        /// </summary>
        /// <param name="credids">
        /// An array of CredId's that identify credentials
        /// </param>
        public void Delete(IEnumerable<int> credids)
        {
            if (credids == null)
                throw new ArgumentNullException("credids", "The list of SNMP Credential IDs to delete is invalid");

            // The input is copied once so it is enumerated only a single time before the array is
            // sent.
            var ids = new List<int>(credids);

            if (ids.Count < 1) // Done?
                return;

            BizLayer.DeleteMany(ids.ToArray());
        }

        /// <summary>
        /// Change the order of the list SNMP Credentials
        /// </summary>
        /// <param name="credids">
        /// The list of SNMP Credentials to resequence.
        /// </param>
        /// <param name="moveUp">
        /// Move the objects up in their order sequence if true, down otherwise.
        /// </param>
        public void Resequence(IEnumerable<int> credids, bool moveUp)
        {
            if (credids == null)
                throw new ArgumentNullException("credids", "The list of SNMP Credential IDs to resequence is invalid");

            var ids = new List<int>(credids);

            if (ids.Count < 1) // Done?
                return;

            // The ids are sent in the order the caller gave them; how moveUp shifts them is
            // decided by the business layer.
            BizLayer.Resequence(ids.ToArray(), moveUp);
        }

        /// <summary>
        /// Builds a SELECT TOP 1 over every SNMPCred property under the alias a, with a trailing
        /// space so a WHERE clause can be appended directly.
        /// </summary>
        private string GetSelectOneSWQL()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT TOP 1 ");
            // Append all the fields
            bool first = true;
            foreach (var s in SNMPCred.EIM_ALLPROPERTIES)
            {
                // The first column gets no leading comma, which keeps the list valid for any
                // number of properties.
                if (first)
                {
                    first = false;
                    sb.Append("a.");
                }
                else
                    sb.Append(",a.");
                sb.Append(s);
            }

            // Append the FROM clause
            sb.Append(" FROM IPAM.SNMPCred a ");
                
            return sb.ToString();
        }

        /// <summary>
        /// Get a SNMP Credential based on its id.
        /// </summary>
        /// <param name="CredId">
        /// The CredId to look for
        /// </param>
        /// <returns>
        /// The found record or <code>NULL</code> otherwise.
        /// </returns>
        public SNMPCred Get(int CredId)
        {
            string sql = GetSelectOneSWQL() +
                                "WHERE a.CredId = " + CredId.ToString();

            using (DataTable dt = Proxy.SwisProxy.Query(sql))
            {
                if (dt != null)
                {
                    using (DataTableReader set = dt.CreateDataReader())
                    {
                        if (set.Read())
                        {
                            // We have a match, so lets conjure up a credential and be done with it
                            return SNMPCred.FromDataReader(set);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get a SNMP Credential based on its PermanentId.
        /// </summary>
        /// <param name="permanentid">
        /// The PermanentId to look for
        /// </param>
        /// <returns>
        /// The found record or <code>NULL</code> otherwise.
        /// </returns>
        public SNMPCred Get(Guid permanentid)
        {
            string sql = GetSelectOneSWQL() +
                                "WHERE a.PermanentId = '" + permanentid + "'";

            using (DataTable dt = Proxy.SwisProxy.Query(sql))
            {
                if (dt != null)
                {
                    using (DataTableReader set = dt.CreateDataReader())
                    {
                        if (set.Read())
                        {
                            // We have a match, so lets conjure up a credential and be done with it
                            return SNMPCred.FromDataReader(set);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reports whether any credential already has this display name. A null name is compared as
        /// an empty name.
        /// </summary>
        public bool IsNameExist(string name)
        {
            string sql = string.Format("SELECT COUNT(a.DisplayName) AS ItemCount")+
                " FROM IPAM.SNMPCred a WHERE a.DisplayName='" + (name ?? string.Empty).Replace("'", "''") + "'";
            using (DataTable dt = Proxy.SwisProxy.Query(sql))
            {
                // A missing result table is reported as "exists", which makes callers treat the
                // name as taken rather than reusing it.
                if (dt == null)
                    return true;

                using (DataTableReader set = dt.CreateDataReader())
                {
                    // The count starts at -1, so an empty result reads as "not found".
                    int count = -1;
                    if (set.Read())
                    {
                        count = set.GetInt32(0);
                    }
                    return count > 0;
                }
            }
        }

        public string UniqueName(string template)
        {
            // An empty template is refused along with null; both are reported as
            // ArgumentNullException.
            if (string.IsNullOrEmpty(template))
                throw new ArgumentNullException("template", "The template for generating unique name is invalid");
            return BizLayer.UniqueName(template);
        }
    }
}
