/*
 * Event data for progress reports. Position, maximum and message are set at construction or by
 * subclasses through protected setters, plus a freely settable payload of type TData.
 */
using System;

namespace ValteMex.IPAM.Common
{
    public class ProgressEventArgs<TData> : EventArgs
    {
        public int Position { get; protected set; }

        public int Maximum { get; protected set; }

        public string Message { get; protected set; }

        public TData Data { get; set; }

        public ProgressEventArgs() { }

        public ProgressEventArgs(int position, int max, string message)
        {
            Position = position;
            Maximum = max;
            Message = message;
        }
    }
}
