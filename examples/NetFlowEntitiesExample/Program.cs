using System;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Providers.NetFlow;
using ValteMex.Data.Query;
using ValteMex.Data.SWQL.AST;

namespace NetFlowEntitiesExample
{
    /// <summary>
    /// Plays the information service: loads NetFlowCustomEntitiesProvider and asks it for one entity,
    /// SELECT P.Protocol, P.StartTime, P.TotalBytes FROM NTA.ProtocolsDetail(Filter='NSF:...', TopKeys='6,17') AS P,
    /// and prints its rows. Argument: the filter ID after "NSF:" (default: node 1, the last hour).
    /// The database is the connection string "ValteMexOrion" of the App.config.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            DateTime now = DateTime.UtcNow;
            string filter = args.Length > 0 ? args[0] : string.Format("N:1;TD:{0:s}~{1:s},1,True,False", now.AddHours(-1), now);

            var provider = new NetFlowCustomEntitiesProvider();
            provider.Initialize(new Schema(), null);

            var select = new SelectStatement(new FromClause(new SourceExpression(new EntityRef(new Table("NTA.ProtocolsDetail"), new[]
            {
                new ParameterValueExpression("Filter", new ConstantExpression("NSF:" + filter)),
                new ParameterValueExpression("TopKeys", new ConstantExpression("6,17"))
            }))));
            var fields = new[] { new FieldMetadata("P.Protocol"), new FieldMetadata("P.StartTime"), new FieldMetadata("P.TotalBytes") };

            Console.WriteLine("NTA.ProtocolsDetail, filter NSF:{0}", filter);
            try
            {
                foreach (ValteMex.Data.Query.Tuple row in provider.CreateRelation(select, fields))
                    Console.WriteLine(string.Join("\t", Enumerable.Range(0, fields.Length).Select(i => row[i])));
                return 0;
            }
            catch (Exception ex)
            {
                // With no SQL Server this ends at the connect, after the reporting DAL has built its query.
                Console.WriteLine("{0}: {1}", ex.GetType().Name, ex.Message);
                Console.WriteLine(string.Join(Environment.NewLine, (ex.StackTrace ?? string.Empty).Split('\n')
                    .Where(l => l.Contains("ValteMex.Netflow.Reporting") || l.Contains("Providers.NetFlow")).Select(l => l.Trim())));
                return 1;
            }
        }
    }
}
