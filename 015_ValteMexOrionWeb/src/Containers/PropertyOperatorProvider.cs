/*
 * HTTP handler that looks up an entity property from the entityName and propertyName request
 * parameters and writes an array of operators suited to that property's kind, each as
 * {label:'…',value:'…'}. Status and boolean properties get the enum operators, numeric and
 * date-time ones the number operators, strings the string operators, and any other kind the full
 * list.
 */
using System.Text;
using ValteMex.Orion.Web.DAL;
using System.Linq;

namespace ValteMex.Orion.Web.Containers
{
    public class PropertyOperatorProvider : System.Web.IHttpHandler
    {
        public void ProcessRequest(System.Web.HttpContext context)
        {
            context.Response.ContentType = "application/json";
            string entityName = context.Request.Params["entityName"];
            string propertyName = context.Request.Params["propertyName"];

            var dal = new ContainersMetadataDAL();
            var prop = dal.GetEntityProperty(entityName, propertyName);
            // An unknown entity or property returns with the content type already set but no body.
            if (prop == null)
                return;

            var ops = prop.IsStatus || prop.IsBoolean ? DynamicQueryOperator.Operators.Where(o => o.IsForEnum) :
                prop.IsNumeric || prop.IsDateTime ? DynamicQueryOperator.Operators.Where(o => o.IsForNumber) :
                prop.IsString ? DynamicQueryOperator.Operators.Where(o => o.IsForString) : DynamicQueryOperator.Operators;

            StringBuilder sbResult = new StringBuilder();
            sbResult.Append("[");
            bool first = true;
            foreach (var op in ops)
            {
                // Commas go only between items, so two operators give
                // [{label:'A',value:'a'},{label:'B',value:'b'}] and an empty list gives [].
                if (!first) sbResult.Append(",");
                sbResult.AppendFormat("{{label:'{0}',value:'{1}'}}", op.Label, op.Value);
                first = false;
            }
            sbResult.Append("]");
            context.Response.Write(sbResult.ToString());
        }

        public bool IsReusable
        {
            get { return false; }
        }
    }
}
