/*
 * Keeps an in-memory map from DSCP byte values to type-of-service ids loaded from the database.
 * The map is reloaded only when this host's last type-of-service update time in the database moves
 * forward. The constructor loads at once, so data-access failures surface from construction. If a
 * reload fails, Refresh restores the previous timestamp so that the next Refresh tries again.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
	internal class ToSCollection : IToSCollection
	{
	    private DateTime _lastTypeOfServiceUpdate;

	    private Dictionary<byte, int> _tos = new Dictionary<byte, int>();

		public ToSCollection (ITypeOfServiceDAL tosDAL, IFlowEnginesDAL flowEnginesDAL)
		{
			if (tosDAL == null) 
				throw new ArgumentNullException("tosDAL");

			if (flowEnginesDAL == null) 
				throw new ArgumentNullException("flowEnginesDAL");

		    _toSDAL = tosDAL;
		    _flowEnginesDAL = flowEnginesDAL;

			Load ();
		}

        private readonly ITypeOfServiceDAL _toSDAL;
	    private readonly IFlowEnginesDAL _flowEnginesDAL;

		public bool TryFindType (short dscp, out int id)
		{
			// Casting to ushort turns negative values into large ones, e.g. -1 becomes 0xFFFF, so
			// negatives and values over 255 both take this branch. -1 alone is accepted with id 0;
			// any other out-of-range value is reported as not found.
			if ((ushort)dscp > 0xff)
			{
				if (dscp == -1)
				{
					id = 0;
					return true;
				}

				id = 0;
				return false;
			}

			return _tos.TryGetValue((byte)dscp, out id);
		}

	    public void Load()
	    {
	        var newDsc = _toSDAL.EnumerateTypeOfService();

	        // The whole dictionary reference is replaced rather than edited, so codes absent from
	        // the new set disappear.
	        _tos = newDsc;

	        _lastTypeOfServiceUpdate = ReadLastToSUpdate();
	    }

	    public void Refresh()
	    {
	        var lastUpdate = ReadLastToSUpdate();

	        // A stored time equal to or later than the database time means nothing changed, so no
	        // reload happens.
	        if (_lastTypeOfServiceUpdate >= lastUpdate) return;
	        var previousUpdate = _lastTypeOfServiceUpdate;
	        _lastTypeOfServiceUpdate = lastUpdate;

	        try
	        {
	            Load();
	        }
	        catch
	        {
	            _lastTypeOfServiceUpdate = previousUpdate;
	            throw;
	        }
	    }

        /// <summary>
        /// Reads this host's last type-of-service update time. A MinValue result triggers
        /// UpdateLastToS and a second read. If this host has no engine record, it is registered
        /// first and then read again. Either path throws ApplicationException when the value is
        /// still MinValue.
        /// </summary>
        private DateTime ReadLastToSUpdate()
        {
            DateTime tosUpdate;

            try
            {
                tosUpdate = _flowEnginesDAL.LastToSUpdate(AppContext.HostName);

                if (tosUpdate == DateTime.MinValue)
                {
                    _flowEnginesDAL.UpdateLastToS();
                    tosUpdate = _flowEnginesDAL.LastToSUpdate(AppContext.HostName);
                    if (tosUpdate == DateTime.MinValue)
                        throw new ApplicationException("Last Tyoe of Service update is invalid (after update)");
                }
            }
            catch (LastUpdateNotFoundException)
            {
                _flowEnginesDAL.InsertEngine(AppContext.HostName, "2055", AppContext.BusinessLayerPort, Settings.CompressionEngineTimeout);
                tosUpdate = _flowEnginesDAL.LastToSUpdate(AppContext.HostName);
                if (tosUpdate == DateTime.MinValue)
                    throw new ApplicationException("Last Type of Service update is invalid (after adding flow engine)");
            }
            return tosUpdate;
        }
    }
}
