/*
 * Helpers for the WCF layer. NewFaultException turns any exception into a typed FaultException and
 * logs it under the name of the calling method. SetupFactoryForCertificates switches a channel
 * factory to chain-trust certificate validation and, when the binding has an SSL stream element,
 * installs an identity verifier on it. The nested verifier passes every check on to the
 * framework's default verifier.
 */
using System;
using System.ServiceModel;
using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Security;
using ValteMex.Orion.IpSla.Contracts;
using ValteMex.Logging;

namespace ValteMex.IPAM.Contract
{
    public class MessageHelper
    {
        private static readonly Log _log = new Log();

        public static FaultException<T> NewFaultException<T>(System.Exception ex) where T : IpamFaultContract, new()
        {
            // Frame 1 is the method that called NewFaultException. For example, an operation named
            // Add yields the log line "Exception caught in method Add" and the reason "Add failed,
            // check fault information."
            System.Diagnostics.StackFrame method = new System.Diagnostics.StackFrame(1);
            string methodName = method.GetMethod().Name;

            IpamFaultType faultType = IpamFaultType.Unknown;

            // Only IpamFaultException carries a fault type; every other exception keeps Unknown.
            if (ex is IpamFaultException)
            {
                IpamFaultException faultException = ex as IpamFaultException;
                faultType = faultException.FaultType;
            }

            T fault = new T();

            // The fault is filled by calling SetExceptionInfo by name through reflection, so
            // renaming that method breaks this call only at run time.
            fault.GetType().InvokeMember("SetExceptionInfo", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, fault, new object[] { faultType, ex });

            _log.Error("Exception caught in method " + methodName, ex);

            return new FaultException<T>(fault, new FaultReason(methodName + " failed, check fault information."));
        }

        public static void SetupFactoryForCertificates(ChannelFactory factory, string host)
        {
            factory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.ChainTrust;

            // The verifier is set on an element in this collection, which is then wrapped in a
            // CustomBinding that replaces the endpoint's binding.
            var elements = factory.Endpoint.Binding.CreateBindingElements();

            var security = elements.Find<System.ServiceModel.Channels.SslStreamSecurityBindingElement>();

            // A binding without an SslStreamSecurityBindingElement keeps its binding unchanged,
            // and only the ChainTrust mode above applies to it.
            if (security != null)
            {
                security.IdentityVerifier = new SWIdentityVerifier();

                System.ServiceModel.Channels.CustomBinding customBinding = new System.ServiceModel.Channels.CustomBinding(elements);

                var oldBinding = factory.Endpoint.Binding;

                // A new CustomBinding starts with default timeouts, so the four timeouts are
                // copied from the old binding to keep its settings.
                customBinding.CloseTimeout = oldBinding.CloseTimeout;
                customBinding.OpenTimeout = oldBinding.OpenTimeout;
                customBinding.ReceiveTimeout = oldBinding.ReceiveTimeout;
                customBinding.SendTimeout = oldBinding.SendTimeout;

                factory.Endpoint.Binding = customBinding;
            }
        }

        /// <summary>
        /// Wraps IdentityVerifier.CreateDefault() and passes both overrides straight through, so
        /// identity checks give the default verifier's results.
        /// </summary>
        class SWIdentityVerifier : IdentityVerifier
        {
            private static readonly IdentityVerifier _defaultVerifier = IdentityVerifier.CreateDefault();

            public override bool CheckAccess(System.ServiceModel.EndpointIdentity identity, System.IdentityModel.Policy.AuthorizationContext authContext)
            {
                return _defaultVerifier.CheckAccess(identity, authContext);
            }

            public override bool TryGetIdentity(System.ServiceModel.EndpointAddress reference, out System.ServiceModel.EndpointIdentity identity)
            {
                return _defaultVerifier.TryGetIdentity(reference, out identity);
            }
        }
    }
}
