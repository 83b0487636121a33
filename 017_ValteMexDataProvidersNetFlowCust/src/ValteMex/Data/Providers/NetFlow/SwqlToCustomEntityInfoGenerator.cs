/*
 * Walks a parsed SWQL SELECT and fills one CustomEntityInfo from it, throwing on constructs a
 * custom entity cannot take. Inspect creates a fresh visitor for each statement, so the inSelect
 * flag and the collected info never carry over between queries. The FROM visit captures the single
 * table's entity reference and copies its parameter values into the arguments. TOP, a defined
 * WHERE or ORDER BY, aggregates, joins and nested selects throw and end the walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.UniversalProvider;

namespace ValteMex.Data.Providers.NetFlow
{
    class SwqlToCustomEntityInfoGenerator : DefaultSwqlExpressionVisitor
    {
        private CustomEntityInfo entityInfo = new CustomEntityInfo();

        /// <summary>
        /// Set when the first SELECT is entered; meeting another SELECT while it is set means a
        /// subquery.
        /// </summary>
        private bool inSelect;
        
        public CustomEntityInfo CustomEntityInfo { get { return entityInfo; } }

        public static CustomEntityInfo Inspect(SelectStatement statement)
        {               
            var g = new SwqlToCustomEntityInfoGenerator();
            statement.Accept(g);       
            return g.CustomEntityInfo;
        }

        public override void Visit(SelectStatement statement)
        {
            if (inSelect)
            {
                throw new ArgumentException("Sub queries are not supported");
            }

            inSelect = true;
            base.Visit(statement);            
        }

        public override void Visit(TopExpression topExpression)
        {
            throw new NotSupportedException(
                    "TOP clause is not supported for NetFlow Custom entities. Use Limit condition in Where clause.");
        }

        public override void Visit(FromClause from)
        {
            // Exactly one source and no joins are accepted, and that source must be a table.
            if (from.Sources.Count != 1)
            {
                throw new InvalidOperationException(
                    "Currently is supported only one CustomEntity in From clause.");
            }

            if (from.Joins.Count != 0)
            {
                throw new InvalidOperationException(
                    "Currently are not supported Joins for CustomEntity.");
            }

            if (from.Sources[0].ExpressionKind != ExpressionKind.Table)
            {
                throw new ArgumentException("Only sources of type table are supported.");
            }
            entityInfo.Entity = from.Sources[0].EntityRef;
            // Arguments are processed before base.Visit walks the rest of the clause, so a bad
            // argument fails first.
            ProcessArguments(entityInfo.Entity.Arguments);
            base.Visit(from);
        }

        void ProcessArguments(IEnumerable<ParameterValueExpression> arguments) {
            foreach (ParameterValueExpression ar in arguments) {
                var constant = ar.Value as ConstantExpression;
                // Only literal values are accepted; any other expression as an argument value
                // throws.
                if (constant == null) {
                    throw new InvalidOperationException(string.Format("Argument: {0} has unsopported value type: {1}", ar.Name, ar.Value.GetType()));
                }
                // Names are upper-cased before matching, so limit, Limit and LIMIT all set Limit.
                // Repeating a known name overwrites the earlier value, and continue moves on to
                // the next argument.
                switch (ar.Name.ToUpper())
                {                    
                    case ("FILTER"):
                        entityInfo.Arguments.Filter = constant.Value;
                        continue;                                           
                    case ("LIMIT"):
                        // Convert.ToInt32 and Convert.ToBoolean throw FormatException on text such
                        // as "ten" or "yes"; booleans accept "true" or "false" in any case.
                        entityInfo.Arguments.Limit = Convert.ToInt32(constant.Value);
                        continue;                   
                    case ("TOPKEYS"):
                        entityInfo.Arguments.SaveTopKeysFromString(constant.Value);
                        continue;                   
                    case ("ABSOLUTE"):
                        entityInfo.Arguments.Absolute = Convert.ToBoolean(constant.Value);
                        continue;                     
                    case ("RX"):
                        entityInfo.Arguments.Rx = Convert.ToBoolean(constant.Value);
                        continue;                  
                    case ("TX"):
                        entityInfo.Arguments.Tx = Convert.ToBoolean(constant.Value);
                        continue;                 
                    case ("TOPKEY"):
                        entityInfo.Arguments.TopKeyString = constant.Value;
                        continue;                    
                    default:
                        // Unknown names keep their original spelling and go into CustomArguments,
                        // where entities look them up by exact key, such as StartTime or
                        // SearchDef; Dictionary.Add throws ArgumentException if the same name
                        // appears twice.
                        entityInfo.Arguments.CustomArguments.Add(ar.Name, constant.Value);
                        continue;                    
                }
            }
        }

        public override void Visit(SourceExpression source)
        {            
            if (source.Expression.ExpressionKind != ExpressionKind.EntityRef)
            {
                throw new ArgumentException("Only sources of type table are supported.");
            }

            base.Visit(source);
        }

        public override void Visit(WhereClause where)
        {
            if (where.IsDefined)
            {
                throw new InvalidOperationException("Where clause isn't currently supported for custom entities.");
            }

            base.Visit(where);
        }

        /// <summary>
        /// Left empty, so neither binary expressions nor their operands are visited.
        /// </summary>
        public override void Visit(BinaryExpression binary)
        {
        }

        public override void Visit(AggregateExpression aggregateExpression)
        {
            throw new NotImplementedException("Aggreagate expressions are not implemented for Custom Entities");
        }

        public override void Visit(OrderByClause orderBy)
        {
            // Only a defined ORDER BY throws; base.Visit is never called, so nothing inside the
            // clause is visited.
            if (orderBy.IsDefined)
            {
                throw new NotImplementedException("Order by is not implemented for Custom Entities");
            }
        }
    }
}
