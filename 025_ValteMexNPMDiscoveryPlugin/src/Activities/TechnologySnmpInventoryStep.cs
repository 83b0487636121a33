/*
 * Runs a technology SNMP inventory against a discovered endpoint that already carries SNMP node
 * details, and stores the poller types it finds on that endpoint. ShouldExecute gates the step on
 * those details being present. Execute builds inventory settings from the node's system object ID,
 * name and description, and polls the endpoint's own IP address with the credentials from its SNMP
 * context. It then appends one activity result. Any exception is caught and recorded as an
 * UnexpectedError result carrying the exception message, so it never reaches the caller.
 */
using System;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.Orion.Core.Models.DiscoveredObjects;

namespace ValteMex.NPM.DiscoveryPlugin.Activities
{
    public class TechnologySnmpInventoryStep : InventoryStep
    {
        protected override DiscoveredElement GetTargetElement(DiscoveredEndpoint endpoint)
        {
            return endpoint;
        }

        /// <summary>
        /// Each run appends exactly one activity result: SuccessfulInventory,
        /// NoDiscoveryInformation or UnexpectedError.
        /// </summary>
        protected override void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            if (activityContext == null) throw new ArgumentNullException("activityContext");
            if (endpoint == null) throw new ArgumentNullException("endpoint");

            try
            {
                // If either lookup finds nothing, the member accesses below throw, and the catch
                // block records that as UnexpectedError.
                var snmpContext = endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>();
                var nodeDetails = endpoint.GetFirstFeatureOfType<DiscoveredSnmpNodeDetails>();

                var settings = new Pollers.Technology.TechnologySnmpInventorySettings(
                        nodeDetails.Node.SysObjectId,
                        nodeDetails.Node.SysName,
                        nodeDetails.Node.SysDescription
                    );

                var inv = new Pollers.Technology.TechnologySnmpInventory();

                // The poll targets this endpoint's address through the settings copy that
                // CloneWithDifferentIp returns, and it reuses the context's global settings and
                // credentials.
                var result = (ValteMex.Orion.Pollers.Framework.InventoryPollersResult)inv.DoInventory(
                    snmpContext.GlobalSettings,
                    snmpContext.Settings.CloneWithDifferentIp(endpoint.IPAddress), 
                    settings, 
                    snmpContext.Credentials);

                // A successful poll that returns zero poller types is reported the same way as a
                // failed poll.
                if (result.Outcome == Orion.Pollers.Framework.ResultState.Success && result.PollerTypes.Count > 0)
                {
                    var np = endpoint.GetFirstFeatureOfType<DiscoveredNodePollers>();
                    // An existing node-pollers feature is reused, so poller types from several
                    // inventory steps collect in one feature on the endpoint.
                    if (np == null)
                    {
                        np = new DiscoveredNodePollers();
                        endpoint.Features.Add(np);
                    }
                    np.PollerTypes.AddRange(result.PollerTypes);
                      
                    endpoint.AddActivityResult(base.GetBasicResult(DiscoveryOutcome.SuccessfulInventory));
                }
                else
                {
                    endpoint.AddActivityResult(base.GetBasicResult(DiscoveryOutcome.NoDiscoveryInformation));
                }
            }
            catch (Exception e)
            {
                endpoint.AddActivityResult(base.GetBasicResult(DiscoveryOutcome.UnexpectedError, e.Message));

            }
        }

        /// <summary>
        /// Only endpoints that already hold SNMP node details run this step, which is the feature
        /// Execute reads its settings from.
        /// </summary>
        public override bool ShouldExecute(DiscoveredEndpoint endpoint)
        {
            return endpoint.GetFirstFeatureOfType<DiscoveredSnmpNodeDetails>() != null;
        }
    }
}
