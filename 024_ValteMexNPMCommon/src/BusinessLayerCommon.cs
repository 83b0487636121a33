/*
 * Defines a delegate type for callbacks that take one exception and return nothing.
 */
using System;
using ValteMex.Logging;

namespace ValteMex.NPM.Common
{
    public delegate void HandleBusinessLayerException(System.Exception ex);
}
