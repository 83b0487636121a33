using System;
using System.Data;

namespace ValteMex.InformationService.InformationServiceClient
{
    /// <summary>
    /// A SWQL statement to run over a connection.
    /// </summary>
    public class InformationServiceCommand : IDisposable
    {
        public string CommandText { get; set; }

        public InformationServiceConnection Connection { get; set; }

        public InformationServiceCommand(string commandText, InformationServiceConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        /// <summary>
        /// Runs the statement on the service and returns its rows.
        /// </summary>
        public DataTable ExecuteDataTable()
        {
            if (String.IsNullOrEmpty(CommandText))
                throw new InvalidOperationException("CommandText must not be empty");
            if (Connection == null)
                throw new InvalidOperationException("Connection must be set");

            return Connection.Service.Query(CommandText);
        }

        public void Dispose()
        {
        }
    }
}
