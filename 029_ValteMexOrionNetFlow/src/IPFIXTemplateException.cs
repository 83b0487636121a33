using System;

namespace ValteMex.Orion.NetFlow
{

	/// <summary>
	/// Exception type for problems with IPFIX template parsing.
	/// </summary>
	class IPFIXTemplateException : Exception
	{
		/// <summary>
		/// Intializes an instance with specified error message and template ID.
		/// </summary>
		/// <param name="templateID">Template ID that caused the problem.</param>
		/// <param name="message">Error message.</param>
		public IPFIXTemplateException(int templateID, String message) : base(message) 
		{
			_templateID = templateID;
		}

		/// <summary>
		/// Template ID that caused the error.
		/// </summary>
		public int TemplateID
		{
			get
			{
				return _templateID;
			}
		}


		/// <summary>
		/// Error message.
		/// </summary>
		public override string Message
		{
			get
			{
				// Appends the template ID to the message, e.g. "bad field - 256".
				return string.Format("{0} - {1}", base.Message, this.TemplateID);
			}
		}
		

		private int _templateID;
	}
}
