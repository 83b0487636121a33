/*
 * Declares data access for flow engines keyed by host name. It covers registering engines and
 * keep-alive updates, settings lookup, reading and setting the compression engine, reading the
 * main engine, and ToS update times.
 */
using System;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow
{
	public interface IFlowEnginesDAL
	{
		void UpdateKeepAlive(string hostName, int businessLayerPort);
		void InsertEngine(string hostName, string netFlowPort, int businessLayerPort, TimeSpan compressionEngineTimeout);
		ISettingsDictionary FindEngineSettings(string hostName);
		string GetCompressionEngine();
		string GetMainEngine();
		void SetCompressionEngine(string hostName);
		void UpdateLastToS();
		DateTime LastToSUpdate(string hostName);
	}
}
