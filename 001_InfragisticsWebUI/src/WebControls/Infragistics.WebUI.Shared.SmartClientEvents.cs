using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;

namespace Infragistics.WebUI.WebControls
{
	/// <summary>
	/// Defines support for subscribing to client-side events that a user may trigger.
	/// </summary>
	[Browsable(false)]
	public abstract class SmartClientEvents : Infragistics.WebUI.Shared.WebObjectBase
	{
		#region Abstract Methods

		/// <summary>
		/// Should return an array of strings containing the list of all possible client event names.
		/// </summary>
		protected abstract string[] GetClientEventNameList();

		#endregion

		#region Constructor & Render(...)

		protected SmartClientEvents(object owner, bool trackViewState) : base(owner, trackViewState) { }

		protected virtual bool IsAutoPostBack(int indexOfClientEventName) { return false; }

		public virtual void Render(StringBuilder buffer)
		{
			string[] eventNames = this.GetClientEventNameList();

			if (eventNames == null) return;

			for (int i = 0; i < eventNames.Length; i++)
			{
				if (i > 0) buffer.Append(",");

				buffer.Append("[\"").Append(eventNames[i]).Append("\",");
				// Handler names are written without escaping, so a quote in one would break the
				// array literal.
				buffer.Append("\"").Append(this.GetValue(eventNames[i],string.Empty)).Append("\","); // JS function name...
				buffer.Append(this.IsAutoPostBack(i) ? "true" : "false");
				buffer.Append("]");
			}
		}
		#endregion

		#region IsEmpty

		///<summary>
		///(read-only) Returns true if there is no data backing this client-side events.
		///</summary>
		public override bool IsEmpty
		{
			get
			{
				if (base.IsEmpty) return true;

				string[] eventNames = this.GetClientEventNameList();

				if (eventNames == null) return true;

				// Empty means no event has a handler name set; one non-empty value is enough to
				// render.
				for (int i = eventNames.Length; i-- > 0; )
				{
					string v = this.GetValue(eventNames[i], string.Empty);
					if (v.Length > 0) return false;
				}

				return true;
			}
		}

		#endregion
	}
}
