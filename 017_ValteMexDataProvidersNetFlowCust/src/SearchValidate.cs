/*
 * Answers the NTA.SearchValidate entity by passing the SearchDef and SearchStr arguments to
 * SearchDAL.ValidateSearch and returning its verdict as one record with IsValid and ErrorMessage
 * columns.
 */
namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    using System.Collections.Generic;
    using System.Data;

    using ValteMex.Netflow.Reporting.DAL;

    internal class SearchValidate : Base.CustomEntityBase
    {
        public override string EntityName
        {
            get
            {
                return "NTA.SearchValidate";
            }
        }

        protected override IEnumerable<IDataRecord> GetDataInternal(Base.CustomEntityInfo entity)
        {
            var args = entity.Arguments.CustomArguments;
            // Missing arguments fall back to empty strings instead of failing.
            var searchDef = string.Empty;
            var searchStr = string.Empty;

            if (args.ContainsKey("SearchDef"))
            {
                searchDef = args["SearchDef"];
            }

            if (args.ContainsKey("SearchStr"))
            {
                searchStr = args["SearchStr"];
            }

            // Because this is an iterator method, none of this runs until the caller enumerates
            // the result.
            var searchDAL = new SearchDAL();
            string errorMessage;
            var isValid = searchDAL.ValidateSearch(searchDef, searchStr, out errorMessage);

            var table = new DataTable();
            table.Columns.Add("IsValid", typeof(bool));
            table.Columns.Add("ErrorMessage", typeof(string));

            table.Rows.Add(isValid, errorMessage);
            var reader = table.CreateDataReader();
            // Read moves the reader onto the single row, so the reader itself can be yielded as
            // the IDataRecord for that row.
            reader.Read();

            yield return reader;
        }
    }
}
