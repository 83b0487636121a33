// Stand-in for the Infragistics calc engine reference parser RefParser (third-party, not available).
namespace Infragistics.WebUI.CalcEngine
{
	using System;
	using System.Collections;
	using System.Globalization;
	using System.Text;

	/// <summary>
	/// A parsed reference path. "//Root/a/b(2)" is fully qualified (root named), "/a/b" starts at the
	/// root, anything else is relative. Steps are "..", "." or a name with an optional scope:
	/// (*) all, (n) index, (+n)/(-n) relative index, () summary value, (text) identifier.
	/// </summary>
	public class RefParser : IEnumerable
	{
		private readonly ArrayList _tuples = new ArrayList();
		private string _rootName;
		private bool _isRoot;

		public RefParser()
		{
		}

		public RefParser(string reference)
		{
			string text = reference == null ? string.Empty : reference.Trim();
			if (text.StartsWith("//"))
			{
				text = text.Substring(2);
				int slash = text.IndexOf('/');
				_rootName = slash < 0 ? text : text.Substring(0, slash);
				text = slash < 0 ? string.Empty : text.Substring(slash + 1);
				_isRoot = true;
			}
			else if (text.StartsWith("/"))
			{
				_isRoot = true;
			}
			foreach (string part in text.Split('/'))
			{
				if (part.Length > 0)
					_tuples.Add(ParseTuple(part));
			}
			MarkLast();
		}

		public RefParser(RefParser other)
		{
			_rootName = other._rootName;
			_isRoot = other._isRoot;
			foreach (RefTuple tuple in other._tuples)
				_tuples.Add(new RefTuple(tuple));
			MarkLast();
		}

		public int TupleCount
		{
			get { return _tuples.Count; }
		}

		public RefTuple this[int index]
		{
			get { return (RefTuple)_tuples[index]; }
		}

		public RefTuple LastTuple
		{
			get { return _tuples.Count == 0 ? null : (RefTuple)_tuples[_tuples.Count - 1]; }
		}

		/// <summary>True when the path names its root ("//Root/...").</summary>
		public bool IsFullyQualified
		{
			get { return _rootName != null; }
		}

		/// <summary>True when the path starts at the root ("/..." or "//Root/...").</summary>
		public bool IsRoot
		{
			get { return _isRoot; }
		}

		public bool HasScopeAll
		{
			get { return HasScope(RefTuple.RefScope.All); }
		}

		public bool HasSummaryScope
		{
			get { return HasScope(RefTuple.RefScope.SummaryValue); }
		}

		public IEnumerator GetEnumerator()
		{
			return _tuples.GetEnumerator();
		}

		/// <summary>
		/// Makes this path the relative path <paramref name="relativeRP"/> applied to <paramref name="baseRP"/>;
		/// a path that starts at the root replaces the base. Without <paramref name="keepScopes"/> the
		/// base steps lose their scopes.
		/// </summary>
		public void Merge(RefParser baseRP, RefParser relativeRP, bool keepScopes)
		{
			_tuples.Clear();
			RefParser start = relativeRP.IsRoot ? relativeRP : baseRP;
			_rootName = start._rootName;
			_isRoot = start._isRoot;
			if (!relativeRP.IsRoot)
			{
				foreach (RefTuple tuple in baseRP._tuples)
				{
					RefTuple copy = new RefTuple(tuple);
					if (!keepScopes)
						copy.Scope = RefTuple.RefScope.Any;
					_tuples.Add(copy);
				}
			}
			foreach (RefTuple tuple in relativeRP._tuples)
			{
				if (tuple.Type == RefTuple.RefType.Parent && _tuples.Count > 0 && ((RefTuple)_tuples[_tuples.Count - 1]).Type == RefTuple.RefType.Identifier)
					_tuples.RemoveAt(_tuples.Count - 1);
				else if (tuple.Type != RefTuple.RefType.ExplicitThis)
					_tuples.Add(new RefTuple(tuple));
			}
			MarkLast();
		}

		/// <summary>
		/// Turns index scopes into indexes relative to the same steps of <paramref name="origin"/>: the
		/// last step only, or every step when <paramref name="allTuples"/> is set.
		/// </summary>
		public void MarkRelativeIndices(RefParser origin, bool allTuples)
		{
			int count = Math.Min(_tuples.Count, origin._tuples.Count);
			for (int i = allTuples ? 0 : _tuples.Count - 1; i < count; i++)
			{
				RefTuple tuple = this[i];
				RefTuple other = origin[i];
				if (tuple.Scope == RefTuple.RefScope.Index && other.Scope == RefTuple.RefScope.Index && tuple.IsSameIdentifier(other))
				{
					tuple.Scope = RefTuple.RefScope.RelativeIndex;
					tuple.ScopeIndex -= other.ScopeIndex;
				}
			}
		}

		/// <summary>True when <paramref name="other"/> is this path or lies below it.</summary>
		public bool Contains(RefParser other)
		{
			if (other._tuples.Count < _tuples.Count || other._isRoot != _isRoot
				|| !string.Equals(other._rootName, _rootName, StringComparison.OrdinalIgnoreCase))
				return false;
			for (int i = 0; i < _tuples.Count; i++)
			{
				RefTuple tuple = this[i];
				if (!tuple.IsSameIdentifier(other[i]))
					return false;
				if (tuple.Scope != RefTuple.RefScope.Any && tuple.Scope != RefTuple.RefScope.All && !tuple.IsSameTuple(other[i]))
					return false;
			}
			return true;
		}

		/// <summary>True when <paramref name="other"/> names the same items as this path or fewer.</summary>
		public bool IsSubset(RefParser other)
		{
			return other._tuples.Count == _tuples.Count && Contains(other);
		}

		public override string ToString()
		{
			StringBuilder text = new StringBuilder();
			if (_rootName != null)
				text.Append("//").Append(_rootName);
			foreach (RefTuple tuple in _tuples)
			{
				if (text.Length > 0 || _isRoot)
					text.Append('/');
				text.Append(tuple.ToString());
			}
			return text.ToString();
		}

		private bool HasScope(RefTuple.RefScope scope)
		{
			foreach (RefTuple tuple in _tuples)
			{
				if (tuple.Scope == scope)
					return true;
			}
			return false;
		}

		private void MarkLast()
		{
			for (int i = 0; i < _tuples.Count; i++)
				this[i].Last = i == _tuples.Count - 1;
		}

		private static RefTuple ParseTuple(string part)
		{
			if (part == "..")
				return new RefTuple(RefTuple.RefType.Parent, part, RefTuple.RefScope.Any, 0, null);
			if (part == ".")
				return new RefTuple(RefTuple.RefType.ExplicitThis, part, RefTuple.RefScope.Any, 0, null);
			string name = part;
			string scope = null;
			int open = part.IndexOf('(');
			if (open >= 0 && part.EndsWith(")"))
			{
				name = part.Substring(0, open);
				scope = part.Substring(open + 1, part.Length - open - 2).Trim();
			}
			name = name.Trim().TrimStart('[').TrimEnd(']');
			int index;
			if (scope == null)
				return new RefTuple(RefTuple.RefType.Identifier, name, RefTuple.RefScope.Any, 0, null);
			if (scope.Length == 0)
				return new RefTuple(RefTuple.RefType.Identifier, name, RefTuple.RefScope.SummaryValue, 0, null);
			if (scope == "*")
				return new RefTuple(RefTuple.RefType.Identifier, name, RefTuple.RefScope.All, 0, null);
			if (int.TryParse(scope, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out index))
			{
				RefTuple.RefScope kind = scope[0] == '+' || scope[0] == '-' ? RefTuple.RefScope.RelativeIndex : RefTuple.RefScope.Index;
				return new RefTuple(RefTuple.RefType.Identifier, name, kind, index, null);
			}
			return new RefTuple(RefTuple.RefType.Identifier, name, RefTuple.RefScope.Identifier, 0, scope);
		}
	}
}
