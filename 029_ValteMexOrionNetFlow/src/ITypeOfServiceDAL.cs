using System;
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Type of Service Data Access Layer.
    /// </summary>
    internal interface ITypeOfServiceDAL
    {
       /// <summary>
       /// Return a collection of type of service items.
       /// </summary>
       Dictionary<byte, int> EnumerateTypeOfService();
    }
}
