// Stand-in for the Infragistics calc engine class RefTuple (third-party, not available).
namespace Infragistics.WebUI.CalcEngine
{
	using System;

	/// <summary>
	/// One step of a reference path: "..", "." or a name with an optional scope in parentheses.
	/// </summary>
	public class RefTuple
	{
		/// <summary>Kind of step.</summary>
		public enum RefType
		{
			Identifier,
			Parent,
			ExplicitThis
		}

		/// <summary>Scope written after a name: none, (*), (n), (+n)/(-n), (id) or ().</summary>
		public enum RefScope
		{
			Any,
			All,
			Index,
			RelativeIndex,
			Identifier,
			SummaryValue
		}

		private readonly RefType _type;
		private readonly string _name;
		private RefScope _scope;
		private int _scopeIndex;
		private string _scopeID;
		private bool _last;

		public RefTuple(RefType type, string name, RefScope scope, int scopeIndex, string scopeID)
		{
			_type = type;
			_name = name;
			_scope = scope;
			_scopeIndex = scopeIndex;
			_scopeID = scopeID;
		}

		public RefTuple(RefTuple other)
			: this(other._type, other._name, other._scope, other._scopeIndex, other._scopeID)
		{
		}

		public RefType Type
		{
			get { return _type; }
		}

		public string Name
		{
			get { return _name; }
		}

		public RefScope Scope
		{
			get { return _scope; }
			set { _scope = value; }
		}

		public int ScopeIndex
		{
			get { return _scopeIndex; }
			set { _scopeIndex = value; }
		}

		public string ScopeID
		{
			get { return _scopeID; }
		}

		/// <summary>True for the final step of its path.</summary>
		public bool Last
		{
			get { return _last; }
			internal set { _last = value; }
		}

		public bool IsSameIdentifier(RefTuple other)
		{
			return other != null && _type == other._type && string.Equals(_name, other._name, StringComparison.OrdinalIgnoreCase);
		}

		public bool IsSameTuple(RefTuple other)
		{
			return IsSameIdentifier(other) && _scope == other._scope && _scopeIndex == other._scopeIndex
				&& string.Equals(_scopeID, other._scopeID, StringComparison.OrdinalIgnoreCase);
		}

		public bool IsNumericScopeLTE(RefTuple other)
		{
			return _scopeIndex <= other._scopeIndex;
		}

		public bool IsNumericScopeGTE(RefTuple other)
		{
			return _scopeIndex >= other._scopeIndex;
		}

		/// <summary>Moves an index scope on by one; false when the scope is not an index.</summary>
		public bool IncrementScope()
		{
			if (_scope != RefScope.Index && _scope != RefScope.RelativeIndex)
				return false;
			_scopeIndex++;
			return true;
		}

		public override string ToString()
		{
			switch (_type)
			{
				case RefType.Parent:
					return "..";
				case RefType.ExplicitThis:
					return ".";
			}
			switch (_scope)
			{
				case RefScope.All:
					return _name + "(*)";
				case RefScope.Index:
					return _name + "(" + _scopeIndex + ")";
				case RefScope.RelativeIndex:
					return _name + "(" + (_scopeIndex < 0 ? "" : "+") + _scopeIndex + ")";
				case RefScope.Identifier:
					return _name + "(" + _scopeID + ")";
				case RefScope.SummaryValue:
					return _name + "()";
				default:
					return _name;
			}
		}
	}
}
