/*
 * Turns exceptions raised while serving a page into ErrorInspectorDetails with a title, HTML hints
 * and possibly a replacement error. Inspect first returns details already carried by an
 * ErrorInspectorDetailsCarrier, otherwise runs each inspector delegate in order and stops at the
 * first non-null result. CoreUnhandledWebsiteInspector yields the built-in CoreInspector, which
 * picks a branch by exception type: SQL, licensing, information-service faults, job scheduler
 * faults, missing endpoints and message security. Hints are built by prefixing resource strings to
 * a base resolution and wrapping them in an ordered list.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Sockets;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Security;

using System.Web;
using System.Web.UI.WebControls;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Web.DAL;
using ValteMex.Orion.Web.InformationService;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace ValteMex.Orion.Web
{
    public static class ErrorInspector
    {
        /// <summary>
        /// An inspector returns details for errors it recognises and null to let the next inspector
        /// try.
        /// </summary>
        public delegate ErrorInspectorDetails Inspector(HttpContext context, Exception error);

        public const string DefaultErrorPage = "/Orion/Error.aspx";

        /// <summary>
        /// Collects details from all inspectors.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="ex">The exception.</param>
        /// <param name="inspectors">The collection of inspectors.</param>
        /// <returns>Details from the first inspector or null.</returns>
        public static ErrorInspectorDetails Inspect(HttpContext context, Exception ex, IEnumerable<Inspector> inspectors)
        {
            // A null exception with non-null inspectors still reaches the inspectors, and
            // CoreInspector returns null for it.
            if (ex == null && inspectors == null)
                return null;

            // A carrier exception skips the inspectors and hands back its prepared details.
            if (ex is ErrorInspectorDetailsCarrier)
            {
                return (ex as ErrorInspectorDetailsCarrier).Details;
            }

            foreach (Inspector inspector in inspectors)
            {
                ErrorInspectorDetails details = inspector(context, ex);
                if (details != null)
                {
                    return details;
                }
            }
            return null;
        }

        /// <summary>
        /// This is the core inspector compatible with ASP.NET
        /// </summary>
        private static ErrorInspectorDetails CoreInspector(HttpContext context, Exception error)
        {
            // SQL errors start from a common resolution text and prepend at most one specific hint
            // chosen by severity class and error number; class 14 with number 18456, for example,
            // prepends the PCC_34 hint and wraps the error in UnauthorizedAccessException.
            if (error is SqlException)
            {
                SqlException sqlException = error as SqlException;
                string resolution = Resources.LIBCODE_PCC_31;
                // Class 20 errors numbered 10061 or 10060, and 11001 or 11004, each prepend their
                // own hint but keep the original exception.
                if (sqlException.Class == 20 && (sqlException.Number == 10061 || sqlException.Number == 10060))
                {
                    resolution = Resources.LIBCODE_PCC_32 + resolution;
                }
                else if (sqlException.Class == 20 && (sqlException.Number == 11001 || sqlException.Number == 11004))
                {
                    resolution = Resources.LIBCODE_PCC_33 + resolution;
                }
                else if (sqlException.Class == 14 && sqlException.Number == 18456) // login failed
                {
                    resolution = Resources.LIBCODE_PCC_34 + resolution;
                    error = new UnauthorizedAccessException(Resources.LIBCODE_PCC_36, error);
                }
                else if (sqlException.Class == 11 && sqlException.Number == 4060) // login failed
                {
                    resolution = Resources.LIBCODE_PCC_35 + resolution;
                    error = new UnauthorizedAccessException(Resources.LIBCODE_PCC_37, error);
                }
                else if (sqlException.Class == 14) // user cannot access db
                {
                    // Reached for class 14 errors other than 18456, because the 18456 case is
                    // tested first.
                    resolution = Resources.LIBCODE_PCC_38 + resolution;
                    error = new UnauthorizedAccessException(Resources.LIBCODE_PCC_39, error);
                }

                ErrorInspectorDetails details = new ErrorInspectorDetails
                           {
                               Error = error,
                               Title = Resources.LIBCODE_PCC_40,
                               HtmlHelpfulHints = "<ol>" + resolution + "</ol>"
                           };
                // Appends a nosql=true query to the details' ErrorPage value.
                details.ErrorPage += "?nosql=true";
                return details;
            }
            else if (error is LicenseException || error is ModuleLicenseException || (error != null && "LicenseStoreException".Equals(error.GetType().Name)))
            {
                // The license-store exception is matched by its type name, not by its type.
                return new ErrorInspectorDetails
                           {
                               Error = error,
                               Title = Resources.LIBCODE_PCC_41,
                           };
            } 
			else if (error is FaultException<InfoServiceFaultContract>)
			{
			    FaultException<InfoServiceFaultContract> faultException = error as FaultException<InfoServiceFaultContract>;
                // With a null Detail this branch builds nothing and the method falls through to
                // the final null.
                if (faultException.Detail != null)
                {
                    // The licensing case is found by searching the fault message text for the
                    // license store exception's full type name.
                    if ((faultException.Detail.Message ?? string.Empty).Contains("ValteMex.Licensing.Framework.Store.LicenseStoreException")) 
                    {
                        return new ErrorInspectorDetails
                        {
                            Error = error,
                            Title = Resources.LIBCODE_PCC_41,
                        };
                    }
                    else
                    {
                        return new ErrorInspectorDetails
                        {
                            Error = error,
                            Title = Resources.LIBCODE_MZ0_22,
                        };
                    }

                }
                
			} 
            else if (error is SwisQueryException)
            {
                SwisQueryException swisException = error as SwisQueryException;
                // Licensing causes get the same title as the other licensing branches; every other
                // cause gets the title used for non-licensing information-service faults.
                if(swisException.Cause == SwisQueryException.Reason.LicensingError)
                    return new ErrorInspectorDetails
                    {
                        Error = error,
                        Title = Resources.LIBCODE_PCC_41,
                    };
                else
                    return new ErrorInspectorDetails
                    {
                        Error = error,
                        Title = Resources.LIBCODE_MZ0_22,
                    };
            }                   
            else if (error is FaultException<ExceptionDetail>) 
            {
                FaultException<ExceptionDetail> faultException = error as FaultException<ExceptionDetail>;
                if(faultException.Detail != null && faultException.Detail.Type != null)
                {
                    // Only these two scheduler exception type names, compared as exact strings,
                    // produce details; other ExceptionDetail faults, or a null Detail or Type,
                    // fall through to null.
                    bool schedulerError = faultException.Detail.Type == "ValteMex.Orion.Core.Common.JobEngine.JobSchedulerException" ||
                                          faultException.Detail.Type == "ValteMex.Orion.Core.BusinessLayer.JobEngineV2.JobSchedulerException";

                    if (schedulerError)
                    {
                        // The hint list names one of two texts depending on IsFullOrion.
                        bool isFull = Core.Common.RegistrySettings.IsFullOrion();
                        string fullKind = isFull ? Resources.LIBCODE_PCC_42 : Resources.LIBCODE_PCC_43;
                        string resolution = "<li>" + Resources.LIBCODE_PCC_55 + @"
    <ul>
        <li>" + fullKind + @"</li>
        " + Resources.LIBCODE_PCC_56 + @"
        " + Resources.LIBCODE_PCC_57 + @"
    </ul>
    </li>";
                        return new ErrorInspectorDetails
                        {
                            Error = error,
                            Title = Resources.LIBCODE_PCC_44,
                            HtmlHelpfulHints = "<ol>" + resolution + "</ol>"
                        };
                    }
                }
            }
			else if (error is EndpointNotFoundException)
			{
				EndpointNotFoundException endpointNotFoundException = error as EndpointNotFoundException;
                bool isFull = Core.Common.RegistrySettings.IsFullOrion();
                string title = Resources.LIBCODE_PCC_45;
                string resolution = Resources.LIBCODE_PCC_46;
                string service = Resources.LIBCODE_PCC_SWIS3;
			    string assume = Resources.LIBCODE_PCC_47;
			    
                string specialReplacement = null;
                // For the four listed socket error codes the replacement becomes empty, so the
                // hint carries no service-specific prefix.
                if (endpointNotFoundException.InnerException is SocketException)
                {
                    SocketException socketException = endpointNotFoundException.InnerException
                                                          as SocketException;
                    switch (socketException.SocketErrorCode)
                    {
                        case SocketError.AddressFamilyNotSupported:
                        case SocketError.NetworkUnreachable:
                        case SocketError.HostUnreachable:
                        case SocketError.HostNotFound:
                            specialReplacement = String.Empty;
                            break;
                    }
                }

                if (specialReplacement == null)
                {
                    // Otherwise the endpoint address is recognised in the exception message; the
                    // v3 path is tested before the general one because the general path is a
                    // prefix of it.
                    if (error.Message.IndexOf("/ValteMex/InformationService/v3", StringComparison.OrdinalIgnoreCase) >= 0)
                        specialReplacement = service;
                    else if (error.Message.IndexOf("/ValteMex/InformationService/", StringComparison.OrdinalIgnoreCase) >= 0)
                        specialReplacement = resolution;
                    else
                        specialReplacement = service + assume;
                }

                // Pieces are joined around title; a non-full install with a v3 address gives
                // PCC_48 + SWIS3 + PCC_45 + PCC_49.
                title = specialReplacement + title;
                if (!isFull) title = Resources.LIBCODE_PCC_48 + title;
                title += Resources.LIBCODE_PCC_49;

				return new ErrorInspectorDetails
					{
						Error = error,
						Title = Resources.LIBCODE_PCC_50,
						HtmlHelpfulHints = string.Format(@"<ol>" + title + "</ol>", isFull ? Resources.LIBCODE_PCC_42 : Resources.LIBCODE_PCC_43)
					};
			}
			else if (error is MessageSecurityException)
			{
                MessageSecurityException messageSecurityException = error as MessageSecurityException;
				string resolution = Resources.LIBCODE_PCC_51;

                // The as-cast gives null when the inner exception is not a FaultException, which
                // is why its use stays inside the type check below.
                FaultException faultException = messageSecurityException.InnerException as FaultException;
				if (messageSecurityException.InnerException is FaultException)
				{
					// Web-only installs get an extra hint when the fault code is exactly the SOAP
					// 1.2 Sender code with a WS-Security InvalidSecurity subcode.
					if (Core.Common.RegistrySettings.IsWebOnly() &&
                        faultException.Code.SubCode != null &&
                        faultException.Code.IsPredefinedFault &&
                        !faultException.Code.IsReceiverFault &&
                        faultException.Code.IsSenderFault &&
                        !faultException.Code.SubCode.IsPredefinedFault &&
                        !faultException.Code.SubCode.IsReceiverFault &&
                        !faultException.Code.SubCode.IsSenderFault &&
                        "Sender".Equals(faultException.Code.Name) &&
                        "InvalidSecurity".Equals(faultException.Code.SubCode.Name) &&
                        "http://www.w3.org/2003/05/soap-envelope".Equals(faultException.Code.Namespace) &&
                        "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd".Equals(faultException.Code.SubCode.Namespace))
					{
						resolution = Resources.LIBCODE_PCC_52 + resolution;
					}

                    // A plain Sender fault with no subcode prepends another hint; the two checks
                    // cannot both match, because one needs a subcode and the other needs none.
                    if (faultException.Code.SubCode == null &&
                        faultException.Code.IsPredefinedFault &&
                        !faultException.Code.IsReceiverFault &&
                        faultException.Code.IsSenderFault &&
                        "Sender".Equals(faultException.Code.Name))
                    {
                        resolution = Resources.LIBCODE_PCC_53 + resolution;
                    }
				}

				return new ErrorInspectorDetails
					{
						Error = error,
						Title = Resources.LIBCODE_PCC_54,
						HtmlHelpfulHints = "<ol>" + resolution + "</ol>"
					};
			}

            // Null tells Inspect to try the next inspector; exception types not listed above, and
            // the branches that fall through, end here.
            return null;
        }

        /// <summary>
        /// Gets the inspector methods for unhandled exceptions in ASP.NET.
        /// </summary>
        public static IEnumerable<Inspector> CoreUnhandledWebsiteInspector()
        {
            // Yields the single core inspector through an iterator, as the default inspector list
            // for Inspect.
            yield return CoreInspector;
        }
    }
}
