// Stand-in for the Infragistics calc engine class RefUnAnchored (third-party, not available).
namespace Infragistics.WebUI.CalcEngine
{
	/// <summary>
	/// Wraps an anchored reference together with the relative path it was reached by.
	/// </summary>
	public class RefUnAnchored : RefBase
	{
		private readonly RefBase _inner;
		private RefParser _relative;

		public RefUnAnchored(RefBase inner)
		{
			_inner = inner;
		}

		public override bool IsAnchored
		{
			get { return false; }
		}

		public override RefBase WrappedReference
		{
			get { return _inner; }
		}

		public override RefParser ParsedReference
		{
			get { return _inner.ParsedReference; }
			set { _inner.ParsedReference = value; }
		}

		public override RefParser RelativeReference
		{
			get { return _relative != null ? _relative : _inner.ParsedReference; }
			set { _relative = value; }
		}

		public override RefBase BaseParent
		{
			get { return _inner.BaseParent; }
		}

		public override string ElementName
		{
			get { return _inner.ElementName; }
		}

		public override string AbsoluteName
		{
			get { return _inner.AbsoluteName; }
		}

		public override UltraCalcValue Value
		{
			get { return _inner.Value; }
			set { _inner.Value = value; }
		}

		public override bool IsDataReference
		{
			get { return _inner.IsDataReference; }
		}

		public override IUltraCalcReference FindItem(string name)
		{
			return _inner.FindItem(name);
		}

		public override IUltraCalcReference FindAll(string name)
		{
			return _inner.FindAll(name);
		}

		public override IUltraCalcReference FindSummaryItem(string name)
		{
			return _inner.FindSummaryItem(name);
		}

		public override IUltraCalcReference FindItem(string name, string index)
		{
			return _inner.FindItem(name, index);
		}

		public override IUltraCalcReference FindItem(string name, int index, bool isRelative)
		{
			return _inner.FindItem(name, index, isRelative);
		}
	}
}
