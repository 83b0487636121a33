// Stand-in for the Infragistics.WebUI type ClientSideEventArgumentsAttribute (third-party, not available).
namespace Infragistics.WebUI.Design
{
	/// <summary>Names the arguments a client-side event handler receives.</summary>
	[System.AttributeUsage(System.AttributeTargets.Property)]
	public sealed class ClientSideEventArgumentsAttribute : System.Attribute
	{
		private readonly string _arguments;

		public ClientSideEventArgumentsAttribute(string arguments)
		{
			_arguments = arguments;
		}

		public string Arguments
		{
			get { return _arguments; }
		}
	}
}
