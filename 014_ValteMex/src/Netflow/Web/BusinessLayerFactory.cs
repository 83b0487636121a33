/*
 * Builds the client proxy for the business-layer service. It reuses one shared cached instance
 * when present, and otherwise connects to the main engine on the port taken from that engine's
 * settings. Both Create overloads go through CreateLayer, and the parameterless one throws on
 * proxy failures.
 */
using System;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Contracts;
using ValteMex.Orion.NetFlow;

namespace ValteMex.Netflow.Web
{
	public class BusinessLayerFactory : IBusinessLayerFactory
	{
		private IFlowEnginesDAL _engineDAL;
		private static Log _log = new Log();

        public BusinessLayerFactory(IFlowEnginesDAL flowEngineDAL)
        {
            if ( flowEngineDAL == null )
            {
                throw new ArgumentNullException("flowEngineDAL");
            }
            _engineDAL = flowEngineDAL;
        }

		public INTABusinessLayerService CreateLayer(bool throwOnError)
		{

			INTABusinessLayerService cachedChannel = BusinessLayerCache.Channel;

			if (cachedChannel != null)
				return cachedChannel;

			string hostname = "";
			int port = 0;

			hostname = _engineDAL.GetMainEngine();

			ISettingsDictionary engineSettings = _engineDAL.FindEngineSettings(hostname);

			// A missing port setting logs and returns null, even when throwOnError is true.
			if (!engineSettings.ContainsKey(@"BusinessLayerPort"))
			{
				_log.ErrorFormat("NTA Business Layer failed: Server [{0}] has no valid BusinessLayerPort", hostname);
				return null;
			}

			port = engineSettings.GetInt(@"BusinessLayerPort");

			try
			{
				NTABusinessLayerProxy ntaBusinessLayer = new NTABusinessLayerProxy(hostname, port);
				_log.Debug("NTA Business Layer created");
				// Only a successfully built proxy is cached, so a failed attempt is retried on the
				// next call.
				BusinessLayerCache.Channel = ntaBusinessLayer;
				return ntaBusinessLayer;
			}
			catch (Exception ex)
			{
				_log.ErrorFormat("NTA Business Layer failed: {0}", ex.Message);
				if (throwOnError)
				{
					throw;
				}
			}
			return null;
		}

		public INTABusinessLayerService Create()
		{
			return Create(true);
		}

		public INTABusinessLayerService Create(bool throwOnError)
		{
			return CreateLayer(throwOnError);
		}
	}
}
