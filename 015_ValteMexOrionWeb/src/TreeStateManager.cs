/*
 * Remembers which tree nodes are expanded in a dictionary kept in session state. The dictionary is
 * keyed by a fixed prefix plus the resource ID or GUID. It is put into session once, when first
 * created, and later changes go to that same object. A path is expanded when it is present as a
 * key, and path matching ignores case.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;

namespace ValteMex.Orion.Web
{
	public class TreeStateManager
	{
		private const string SessionKeyRoot = "Orion.TreeStateManager.";
		
		private Dictionary<string, bool> _treeState;
		private HttpSessionState _session;
		private readonly string _sessionKey;
		
		public TreeStateManager(HttpSessionState session, int resourceId)
		{
			_sessionKey = SessionKeyRoot + resourceId;
			this.Init(session);
		}

		public TreeStateManager(HttpSessionState session, Guid id)
		{
			_sessionKey = SessionKeyRoot + id.ToString();
			this.Init(session);
		}

		private void Init(HttpSessionState session)
		{
			_session = session;

			_treeState = _session[_sessionKey] as Dictionary<string, bool>;

			if (_treeState == null)
			{
				_treeState = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
				_session[_sessionKey] = _treeState;
			}
		}

		public void Expand(string treePath)
		{
			_treeState[treePath] = true;
		}

		public void Collapse(string treePath)
		{
			_treeState.Remove(treePath);
		}

		public void Clear()
		{
			_treeState.Clear();
			// This also drops the session entry, so the next instance for this key starts with a
			// new dictionary.
			_session.Remove(_sessionKey);
		}

		public bool IsExpanded(string treePath)
		{
			return _treeState.ContainsKey(treePath);
		}
	}
}
