using System;
using System.Configuration;

using ValteMex.Orion.Core.Common;
using ValteMex.InformationService.Contract2;
using System.Web;
using System.Xml;

namespace ValteMex.Orion.Web.InformationService
{
  /// <summary>
  /// Provides simplified access to InfoServiceProxy mainly for data retrieval.
  /// To use:
  /// 1. For easiest usage, use one of the many Invoke overloads. These will make sure any SWIS proxy used is properly destroyed.
  /// 2. With a generic version of Invoke specify return type. If void is returned you may use non-generic version
  /// 3. A number of SWIS primitives are supported, however clients are encouraged to use GUID type for proper ID types as defined in SWIS.
  /// 4. Supports a number of versions and targets by exposing to distinct functions for each combination (e.g. V3, Main/HA)
  /// </summary>
  public class SWISVerbsHelper
  {
    /// <summary>
    /// Calls a verb on the v2 information service on the local host. Every parameter must be
    /// non-null because its runtime type is used to marshal it.
    /// </summary>
    public static T Invoke<T>(string swisEntity, string verbName, params object[] parameters)
    {
      return Invoke<T>(false, swisEntity, verbName, parameters);
    }

    public static T InvokeV3<T>(string swisEntity, string verbName, params object[] parameters)
    {
      return InvokeV3<T>(false, swisEntity, verbName, parameters);

    }

    public static T Invoke<T>(bool connectToMainHost, string swisEntity, string verbName, params object[] parameters)
    {
      return InvokeInternals<T>(GetProxyV2, connectToMainHost, swisEntity, verbName, parameters);
    }

    public static T InvokeV3<T>(bool connectToMainHost, string swisEntity, string verbName, params object[] parameters)
    {
      return InvokeInternals<T>(GetProxyV3, connectToMainHost, swisEntity, verbName, parameters);
    }

    /// <summary>
    /// Marshals the arguments, opens a proxy, invokes the verb and converts the reply to T; the
    /// proxy and marshaller are disposed afterwards, even if the call throws.
    /// </summary>
    private static T InvokeInternals<T>(Func<bool, InfoServiceProxy> proxyFactory, bool connectToMainHost, string swisEntity, string verbName, params object[] parameters)
    {
      using (var marshaller = new ProxyMarshalHelper())
      {
        marshaller.ArgsStart();
        foreach (var p in parameters)
          marshaller.ArgsAdd(p.GetType(), p);

        using (var proxy = proxyFactory(connectToMainHost))
            return (T)marshaller.RetConvert(typeof(T), proxy.Invoke(swisEntity, verbName, (XmlElement[])marshaller.ArgsEnd()));
      }
    }

    //void - just wrappers
    public static void Invoke(string swisEntity, string verbName, params object[] parameters)
    {
      Invoke(false, swisEntity, verbName, parameters);
    }

    public static void InvokeV3(string swisEntity, string verbName, params object[] parameters)
    {
      InvokeV3(false, swisEntity, verbName, parameters);
    }

    public static void Invoke(bool connectToMainHost, string swisEntity, string verbName, params object[] parameters)
    {
      InvokeInternals(GetProxyV2, connectToMainHost, swisEntity, verbName, parameters);
    }

    public static void InvokeV3(bool connectToMainHost, string swisEntity, string verbName, params object[] parameters)
    {
      InvokeInternals(GetProxyV3, connectToMainHost, swisEntity, verbName, parameters);
    }

    private static void InvokeInternals(Func<bool, InfoServiceProxy> proxyFactory, bool connectToMainHost, string swisEntity, string verbName, params object[] parameters)
    {
      using (var marshaller = new ProxyMarshalHelper())
      {
        marshaller.ArgsStart();
        foreach (var p in parameters)
          marshaller.ArgsAdd(p.GetType(), p);

        using (var proxy = proxyFactory(connectToMainHost))
          proxy.Invoke(swisEntity, verbName, (XmlElement[])marshaller.ArgsEnd());
      }
    }

    //now proxy getters...

      private static InfoServiceProxy GetProxyV2(bool connectToMainHost)
      {
          return GetProxy(connectToMainHost, "SWOISv2.RemoteEndpoint", "OrionTcpBinding_InformationServicev2");
      }

      private static InfoServiceProxy GetProxyV3(bool connectToMainHost)
      {
          return GetProxy(connectToMainHost, "SWOISv3.RemoteEndpoint", "OrionTcpBinding_InformationServicev3");
      }

      /// <summary>
      /// Connects as the current profile user with their stored password; the config value must
      /// hold a {0} placeholder where the server name goes.
      /// </summary>
      private static InfoServiceProxy GetProxy(bool connectToMainHost, string remoteEndpointCfgKey, string tcpCfgConfigName)
      {
          var program = HttpContext.Current.Profile.UserName;
          ServiceCredentials userCredentials = new UsernameCredentials(program, OrionMembershipProvider.GetPassword(program));

          // Main host means the server name from the connection provider; otherwise localhost is
          // used.
          string server = connectToMainHost ? InformationServiceConnectionProvider.GetMainHostServerName() : "localhost";
          string endpoint = string.Format(ConfigurationManager.AppSettings[remoteEndpointCfgKey], server);
          var proxy = new InfoServiceProxy(tcpCfgConfigName, endpoint, userCredentials);
          proxy.Open();

          return proxy;
      }
  }
}
