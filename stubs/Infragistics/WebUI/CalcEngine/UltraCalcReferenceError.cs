// Stand-in for the Infragistics calc engine class UltraCalcReferenceError (third-party, not available).
namespace Infragistics.WebUI.CalcEngine
{
	/// <summary>
	/// A reference that could not be resolved; its value is a #REF error.
	/// </summary>
	public class UltraCalcReferenceError : IUltraCalcReference
	{
		private readonly string _reference;
		private readonly string _message;

		public UltraCalcReferenceError(string reference) : this(reference, null)
		{
		}

		public UltraCalcReferenceError(string reference, string message)
		{
			_reference = reference == null ? string.Empty : reference;
			_message = message == null ? string.Empty : message;
		}

		public string Message
		{
			get { return _message; }
		}

		public string AbsoluteName
		{
			get { return _reference; }
		}

		public string NormalizedAbsoluteName
		{
			get { return _reference; }
		}

		public string ElementName
		{
			get { return _reference; }
		}

		public UltraCalcValue Value
		{
			get { return new UltraCalcValue(new UltraCalcErrorValue(UltraCalcErrorCode.Reference, _message)); }
			set { throw new UltraCalcException(_message); }
		}

		public bool IsDataReference
		{
			get { return false; }
		}

		public IUltraCalcReference CreateRange(string fromReference, string toReference)
		{
			return this;
		}

		public override string ToString()
		{
			return _reference + ": " + _message;
		}
	}
}
