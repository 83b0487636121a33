using System;
using System.Data;

namespace ValteMex.InformationService.InformationServiceClient
{
    /// <summary>
    /// Fills a DataTable with the result of a command.
    /// </summary>
    public class InformationServiceDataAdapter : IDisposable
    {
        private readonly InformationServiceCommand _command;

        public InformationServiceDataAdapter(InformationServiceCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            _command = command;
        }

        /// <summary>
        /// Adds the result's columns the table lacks and its rows; returns the number of rows added.
        /// </summary>
        public int Fill(DataTable dataTable)
        {
            if (dataTable == null)
                throw new ArgumentNullException("dataTable");

            DataTable result = _command.ExecuteDataTable();
            if (result == null)
                return 0;

            dataTable.Merge(result, false, MissingSchemaAction.Add);
            return result.Rows.Count;
        }

        public void Dispose()
        {
        }
    }
}
