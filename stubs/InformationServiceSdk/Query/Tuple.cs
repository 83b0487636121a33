// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): one result row, a value per requested field.
namespace ValteMex.Data.Query
{
    public class Tuple
    {
        private readonly object[] _values;

        public Tuple(FieldMetadata[] fields)
        {
            Fields = fields;
            _values = new object[fields.Length];
        }

        public FieldMetadata[] Fields { get; private set; }

        public object this[int index]
        {
            get { return _values[index]; }
            set { _values[index] = value; }
        }

        public void ResetValues()
        {
            System.Array.Clear(_values, 0, _values.Length);
        }
    }
}
