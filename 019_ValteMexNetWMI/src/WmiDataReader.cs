/*
 * Exposes the results of a WMI query through IDataReader, along with static helpers that read
 * typed fields from any IDataReader. The reader runs the query as soon as it is built, then moves
 * through the result enumerator one object per Read call and rebuilds its name-to-ordinal maps
 * from each object's properties. Value access, by name or by ordinal, goes to the current object.
 * WMI failures become WmiResponseException carrying the connection scope, and query timings and
 * errors feed the shared performance counters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Data;
using SimpleWmiSearcher = System.Management.ManagementObjectSearcher;

namespace ValteMex.Net.WMI
{
	public static class WmiReaderHelper
	{
		/// <summary>
		/// Unboxes the named field to TDataType, so the stored type must match exactly: a UInt32
		/// property read as int fails the cast, and so does a null value for a value type. DateTime
		/// is the one converted case, where the field must be a WMI datetime string that is parsed
		/// and returned in UTC. An IndexOutOfRangeException from the reader becomes "Invalid
		/// field", any other error becomes "Error reading field", and both count as errors.
		/// </summary>
		public static TDataType ReadValue<TDataType>(IDataReader reader, string filedName)
			where TDataType : IConvertible
		{
			try
			{
				if (typeof(TDataType) == typeof(DateTime))
				{
					return (TDataType)(object)ManagementDateTimeConverter.ToDateTime((string)reader[filedName]).ToUniversalTime();
				}
				else
				{
					var value = reader[filedName];
					var typedValue = (TDataType)(value);
					return typedValue;
				}
			}
			catch (IndexOutOfRangeException ex)
			{
				WmiPerfCounters.Instance.IncrementTotalErrorCount();
				throw new WmiInvalidFieldException("Invalid field", filedName, ex);
			}
			catch (Exception ex)
			{
				WmiPerfCounters.Instance.IncrementTotalErrorCount();
				throw new WmiInvalidFieldException("Error reading field", filedName, ex);
			}
		}

		/// <summary>
		/// Works like ReadValue, except that a null field yields default(TDataType), for example 0
		/// for int or null for string. There is no datetime string conversion here, so the value
		/// must already be boxed as TDataType.
		/// </summary>
		public static TDataType ReadNullableValue<TDataType>(IDataReader reader, string filedName)
			where TDataType : IConvertible
		{
			try
			{
				var value = reader[filedName];
				var typedValue = default(TDataType);
				if (value != null)
				{
					typedValue = (TDataType)(value);
				}
				return typedValue;
			}
			catch (IndexOutOfRangeException ex)
			{
				WmiPerfCounters.Instance.IncrementTotalErrorCount();
				throw new WmiInvalidFieldException("Invalid field", filedName, ex);
			}
			catch (Exception ex)
			{
				WmiPerfCounters.Instance.IncrementTotalErrorCount();
				throw new WmiInvalidFieldException("Error reading field", filedName, ex);
			}
		}
	}

	public class WmiDataReader : IDataReader
	{
		private WmiConnection connection;
		private WmiRequest request;
		private SimpleWmiSearcher searcher;
		private ManagementObjectCollection collection;
		private ManagementObjectCollection.ManagementObjectEnumerator enumerator;

		private Dictionary<int, string> indexToNameMap;
		private Dictionary<string, int> nameToIndexMap;

		private bool disposed;

		/// <summary>
		/// The query runs during construction, so a WMI failure comes out of the constructor
		/// itself, and the reader disposes the given connection when it is disposed.
		/// </summary>
		internal WmiDataReader(WmiConnection connection, WmiRequest request)
		{
			this.connection = connection;
			this.request = request;
			GetDataFromWmi();
		}

		private void GetDataFromWmi()
		{
			try
			{
				var sw = Stopwatch.StartNew();
				// The timed span covers building the searcher, running Get and taking the
				// enumerator; Read later adds the time of each MoveNext to the same average.
				searcher = new SimpleWmiSearcher(connection.Scope, request.ObjectQuery, request.EnumerationOptions);
				collection = searcher.Get();
				enumerator = collection.GetEnumerator();
				indexToNameMap = new Dictionary<int, string>();
				nameToIndexMap = new Dictionary<string, int>();
				sw.Stop();

                WmiPerfCounters.Instance.IncreaseAvgQueryExecutionTime(sw.ElapsedTicks);
                WmiPerfCounters.Instance.IncrementExecutedQueryCount();
			}
			catch (Exception e)
			{
				// Only ManagementException, COMException and UnauthorizedAccessException are
				// wrapped; anything else is rethrown unchanged.
				var wmiException = TranslateToWmiException(e);
				if (wmiException != null)
				{
					throw wmiException;
				}
				throw;
			}
		}

		public int Depth
		{
			get { return 0; }
		}

		public DataTable GetSchemaTable()
		{
			throw new NotImplementedException();
		}

		public bool Read()
		{
			try
			{
				var sw = Stopwatch.StartNew();
				var next = enumerator.MoveNext();
				sw.Stop();
				// The maps follow the properties of the row just read.
				if (next)
				{
					indexToNameMap.Clear();
					nameToIndexMap.Clear();
					foreach (PropertyData property in enumerator.Current.Properties)
					{
						// Ordinals follow the order of Properties, so a row with Name then
						// ProcessId maps 0 to Name and 1 to ProcessId. When MoveNext returns
						// false, the maps keep the previous row's fields.
						nameToIndexMap[property.Name] = indexToNameMap.Count;
						indexToNameMap[indexToNameMap.Count] = property.Name;
					}
				}

				WmiPerfCounters.Instance.IncreaseAvgQueryExecutionTime(sw.ElapsedTicks);
				return next;
			}
			catch (Exception e)
			{
				var wmiException = TranslateToWmiException(e);
				if (wmiException != null)
				{
					throw wmiException;
				}
				throw;
			}
		}

		public int RecordsAffected
		{
			get { return collection.Count; }
		}

		public virtual void Dispose()
		{
			DoDispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the connection copy, then the enumerator, the collection and the searcher. The
		/// flag is set in finally, so if one of these throws, later calls still do nothing.
		/// </summary>
		private void DoDispose(bool disposing)
		{
			if (!disposed)
			{
				try
				{
					lock (this)
					{
						if (disposing)
						{
							connection.Dispose();
							enumerator.Dispose();
							collection.Dispose();
							searcher.Dispose();
						}
					}
				}
				finally
				{
					disposed = true;
				}
			}
		}

		public void Close()
		{
			throw new NotImplementedException();
		}

		public bool IsClosed
		{
			get { throw new NotImplementedException(); }
		}

		public bool NextResult()
		{
			throw new NotImplementedException();
		}

		public bool GetBoolean(int i)
		{
			throw new NotImplementedException();
		}

		public byte GetByte(int i)
		{
			throw new NotImplementedException();
		}

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			throw new NotImplementedException();
		}

		public char GetChar(int i)
		{
			throw new NotImplementedException();
		}

		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			throw new NotImplementedException();
		}

		public IDataReader GetData(int i)
		{
			throw new NotImplementedException();
		}

		public DateTime GetDateTime(int i)
		{
			throw new NotImplementedException();
		}

		public decimal GetDecimal(int i)
		{
			throw new NotImplementedException();
		}

		public double GetDouble(int i)
		{
			throw new NotImplementedException();
		}

		public float GetFloat(int i)
		{
			throw new NotImplementedException();
		}

		public Guid GetGuid(int i)
		{
			throw new NotImplementedException();
		}

		public short GetInt16(int i)
		{
			throw new NotImplementedException();
		}

		public int GetInt32(int i)
		{
			throw new NotImplementedException();
		}

		public long GetInt64(int i)
		{
			throw new NotImplementedException();
		}

		public string GetString(int i)
		{
			// Convert.ToString turns a null property value into an empty string.
			return Convert.ToString(GetValue(i));
		}

		public bool IsDBNull(int i)
		{
			throw new NotImplementedException();
		}

		public int FieldCount
		{
			get
			{
				// The maps are filled by Read, so FieldCount is 0 before the first row.
				return indexToNameMap.Count;
			}
		}

		public string GetDataTypeName(int i)
		{
			if (!indexToNameMap.ContainsKey(i))
			{
				throw new IndexOutOfRangeException();
			}
			// Returns the CimType enum name of the property's type in the current row, such as
			// String or UInt32.
			return Enum.GetName(typeof(CimType), enumerator.Current.Properties[indexToNameMap[i]].Type);
		}

		public Type GetFieldType(int i)
		{
			throw new NotImplementedException();
		}

		public string GetName(int i)
		{
			if (!indexToNameMap.ContainsKey(i))
			{
				throw new IndexOutOfRangeException();
			}
			return indexToNameMap[i];
		}

		public int GetOrdinal(string name)
		{
			// The map uses the default case-sensitive comparer, so "name" does not find "Name",
			// whereas the string indexer passes the name straight to GetPropertyValue.
			if (!nameToIndexMap.ContainsKey(name))
			{
				throw new IndexOutOfRangeException();
			}
			return nameToIndexMap[name];
		}

		public object GetValue(int i)
		{
			return enumerator.Current.GetPropertyValue(GetName(i));
		}

		public int GetValues(object[] values)
		{
			if (values == null)
			{
				throw new ArgumentNullException("values");
			}

			int i = 0;
			// Fills the whole array instead of stopping at FieldCount, so an array longer than
			// FieldCount makes GetName throw IndexOutOfRangeException.
			for (; i < values.Length; i++)
			{
				values[i] = this[i];
			}
			return i;
		}

		public object this[string name]
		{
			get { return enumerator.Current.GetPropertyValue(name); }
		}

		public object this[int i]
		{
			get { return GetValue(i); }
		}

		private WmiExceptionBase TranslateToWmiException(Exception ex)
		{
			if (ex is ManagementException)
			{
				return new WmiResponseException(ex.Message, (ManagementException)ex, connection.Scope);
			}
			if (ex is System.Runtime.InteropServices.COMException)
			{
				return new WmiResponseException(ex.Message, (System.Runtime.InteropServices.COMException)ex, connection.Scope);
			}
			if (ex is System.UnauthorizedAccessException)
			{
				// uint.MaxValue equals UnspecifiedError, so this exception's Message lists the
				// scope but no ErrorCode.
				return new WmiResponseException(ex.Message, uint.MaxValue, ex, connection.Scope);
			}
			return null;
		}
	}
}
