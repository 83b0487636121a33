/*
 * Carries one parsed query to the entities: the referenced entity, its arguments (created empty
 * along with the object), and the field metadata whose order fixes the tuple column positions.
 */
using ValteMex.Data.Query;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities.Base
{
    public class CustomEntityInfo
    {
        public CustomEntityInfo()
        {
            Arguments = new CustomEntityInfoArguments();
        }
        public EntityRef Entity { get; set; }
        
        public CustomEntityInfoArguments Arguments { get; private set; }

        public FieldMetadata[] FieldsMetadata { get; set; }
    }
}
