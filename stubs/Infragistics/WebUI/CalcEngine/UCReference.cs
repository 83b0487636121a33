// Stand-in for the Infragistics calc engine class UCReference (third-party, not available).
namespace Infragistics.WebUI.CalcEngine
{
	/// <summary>
	/// A named reference held by the calc engine: the reference it stands for and the root it belongs to.
	/// </summary>
	public class UCReference : IUltraCalcReference
	{
		private readonly string _rootName;
		private readonly IUltraCalcReference _reference;

		public UCReference(string rootName, IUltraCalcReference reference)
		{
			_rootName = rootName;
			_reference = reference;
		}

		public string RootName
		{
			get { return _rootName; }
		}

		public IUltraCalcReference Reference
		{
			get { return _reference; }
		}

		public string AbsoluteName
		{
			get { return _reference.AbsoluteName; }
		}

		public string NormalizedAbsoluteName
		{
			get { return _reference.NormalizedAbsoluteName; }
		}

		public string ElementName
		{
			get { return _reference.ElementName; }
		}

		public UltraCalcValue Value
		{
			get { return _reference.Value; }
			set { _reference.Value = value; }
		}

		public bool IsDataReference
		{
			get { return _reference.IsDataReference; }
		}

		public IUltraCalcReference CreateRange(string fromReference, string toReference)
		{
			return _reference.CreateRange(fromReference, toReference);
		}
	}
}
