using System;
using ValteMex.Netflow.Strings;


namespace NetflowDatabaseMaintenance
{
	/// <summary>
	/// This attribute is used to decorate methods in DatabaseManagementProcess class where it provides UI Form with title to display for that method
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	internal class CustomMethodAttribute : Attribute
	{
		public CustomMethodAttribute(string methodProgressMessageKey)
		{
			// The key is resolved once, when the attribute is built; an unknown key leaves the
			// message null rather than throwing.
			_message = GUI_NetflowDatabaseMaintenance.ResourceManager.GetString(methodProgressMessageKey);
		}

	    private readonly string _message;

		public string MethodProgressMessage
		{
			get { return _message; }
		}
    }
}
