using System;
using System.IO;
using System.Data;


namespace ValteMex.IPAM.Common
{
    /// <summary>
    /// Writes DataTable rows to a CSV file. The file is opened on the first write and stays open
    /// until Finish is called.
    /// </summary>
    public class CsvWriter
    {
        public delegate  string LookUpColumnNameDlgt(string columnName);
        /// <summary>
        /// Receives the raw cell value and its column name, and the value it returns is written in
        /// place of the cell.
        /// </summary>
        public delegate object LookUpFieldValueDlgt(object value, string fieldname);
        
        string _filepath;
        bool _header;
        bool _quoteall;
        TextWriter _stream;
        LookUpColumnNameDlgt _lookUpColumnName;
        LookUpFieldValueDlgt _lookUpFieldVaule;
        bool _initialized;

        public LookUpColumnNameDlgt LoockUpColumnName 
        { 
            get
            {
                return _lookUpColumnName;
            }
            set
            {
                _lookUpColumnName = value;
            }
        }
        public LookUpFieldValueDlgt LoockUpFieldValue 
        {
            get
            {
                return _lookUpFieldVaule;
            }
            set
            {
                _lookUpFieldVaule = value;
            }
        }

      
        /// <summary>
        /// Indicates if there are headers to be written.
        /// </summary>
        public bool Header
        {
            get
            {
                return _header;
            }
            set
            {
                _header = value;
            }
        }

        /// <summary>
        /// Indicates if all the fields are to be quoted or only the ones with commas in them.
        /// </summary>
        public bool QuoteAll
        {
            get
            {
                return _quoteall;
            }
            set
            {
                _quoteall = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CsvWriter(bool addHeader, string filepath)
        {
            _filepath = filepath;
            _lookUpFieldVaule = null;
            _lookUpColumnName = null;
            _stream = null;
            _header = addHeader;
            _quoteall = true;
            // Every field is quoted unless QuoteAll is cleared.
            _initialized = false;
        }

        /// <summary>
        /// Closes the stream.
        /// </summary>
        public void Finish()
        {
            if(_initialized && _stream != null)
                _stream.Close();
        }

        /// <summary>
        /// Creates the textwriter object to use.
        /// </summary>
        private void EnsureStream()
        {
            // FileInfo.CreateText replaces any existing file, so this runs only once per writer.
            // Later tables are added to the same file, and the header is written again for each
            // one.
            if(_initialized) return;

            try
            {
                FileInfo fi = new FileInfo(_filepath);
                _stream = fi.CreateText();
                _initialized = true;
            }
            catch (Exception)
            {
                // An open failure goes on to the caller of WriteToStream; a later call tries again.
                _stream = null;
                _initialized = false;
                throw;
            }
        }

        public void WriteToStream(DataTable table)
        {
            EnsureStream();

            // Lines end with '\n' only, not "\r\n".
            if (!_initialized) return;

            // write out the headers if we are meant to
            if (_header)
            {
                for(int i = 0; i < table.Columns.Count; i++)
                {
                    string name = table.Columns[i].ColumnName;

                    if(_lookUpColumnName != null)
                        name = _lookUpColumnName(name);

                    WriteItem(name);

                    if (i < (table.Columns.Count-1))
                        _stream.Write(',');
                    else
                        _stream.Write('\n');

                }
            }

          
            
            // write out the rows
            foreach (System.Data.DataRow row in table.Rows)
            {
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    object value = row[i];

                    // if an overrider has been provided, call it to change how the column fields are written.
                    if(_lookUpFieldVaule != null)
                        value = _lookUpFieldVaule(value, table.Columns[i].ColumnName);

                    // A null cell leaves the field empty. DBNull converts to an empty string,
                    // which is quoted when QuoteAll is set.
                    WriteItem(value);

                    if (i < (table.Columns.Count - 1))
                        _stream.Write(',');
                    else
                        _stream.Write('\n');
                }
            }
        }

        private void WriteItem(object value)
        {
            if (value == null) 
                return;

            var csvString = value.ToString();
            // Quotes are doubled inside a quoted field, so a"b is written as "a""b".
            if (_quoteall || csvString.IndexOfAny("\",\n\r".ToCharArray()) > -1)
                _stream.Write("\"" + csvString.Replace("\"", "\"\"") + "\"");
            else
                _stream.Write(csvString);
        }
    }
}
