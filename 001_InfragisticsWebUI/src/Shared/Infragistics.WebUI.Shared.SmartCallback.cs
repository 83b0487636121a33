using System;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.ComponentModel;

namespace Infragistics.WebUI.Shared
{
	/// <summary>
	/// The class manages smart callback processing.
	/// </summary>
	public class SmartCallback
	{
		private Page	page;

		/// <summary>
		/// The list of controls registered for smart callback.
		/// </summary>
		public ArrayList	RegisteredControls = new ArrayList();

		private SmartCallback(string querystring, Page page)
		{
			this.page = page;

			// The text is URL-decoded and then HTML-decoded before being parsed as XML; LoadXml
			// throws on input that is not well formed.
			querystring = HttpUtility.UrlDecode(querystring, System.Text.Encoding.Default);
			querystring = HttpUtility.HtmlDecode(querystring);
			ExtractContextValues(querystring);
		}

		/// <summary>
		/// Creates a <see cref="SmartCallback"/> from the supplied <see cref="WebControl"/>.
		/// </summary>
		/// <param name="querystring">Part of the query string we get from the http context.</param>
		/// <param name="page">The <see cref="Page"/> that the controls appear on.</param>
		/// <param name="control">The <see cref="WebControl"/> the smart callback will be initiated from.</param>
		/// <returns>A <see cref="SmartCallback"/> object.</returns>
		public static SmartCallback CreateSmartCallback(string querystring, Page page, WebControl control)
		{
			SmartCallback smartCallback = new SmartCallback(querystring, page);
			// Null is returned when the first registered control is a different one, so only the
			// control that started the callback handles it.
			if (smartCallback.RegisteredControls.Count>0 && ((Triplet)smartCallback.RegisteredControls[0]).First != control)
				return null;
			return smartCallback;
		}

		/// <summary>
		/// Builds a style block that can be returned to the client and registered.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="webAgent"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static StringWriter GetStylesArray(Control control, WebAgent webAgent)
		{
			StringWriter output = new StringWriter();
			// The client ID hash in hex is used to pick this control's rules out of the style
			// block; String.GetHashCode is not guaranteed to be the same across runtime versions.
			string controlClientID = string.Format("{0:x}", control.ClientID.GetHashCode());
			System.Text.StringBuilder sbYl = webAgent.GetStyleBlock();
			string allStyles = (sbYl != null ? sbYl.ToString() : null);

			if (allStyles != null && allStyles.Length > 0)
			{
				// Rules are split on '}' and '{', so nested braces such as those in @media blocks
				// are not kept together.
				string[] allRules = allStyles.Split('}');
				allStyles = "[";

				foreach (string rule in allRules)
				{
					string[] bits = rule.Split('{');
					if (bits.Length > 1 && bits[0].IndexOf(controlClientID) > -1)
					{
						allStyles += "['" + bits[0] + "', '" + bits[1] + "'],";
					}
				}
				allStyles += "]";

			}
			output.Write("['" + controlClientID + "', \"" + allStyles + "\"]");

			return output;
		}

		/// <summary>
		/// Called to register a control for an smart callback using the context provided in the http request.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="context"></param>
		public void RegisterControl(WebControl control, Hashtable context)
		{
			RegisteredControls.Add(new Triplet(control, context, null));
		}

		private void ExtractContextValues(string queryString)
		{
			// deserialize the the context from the query string we get from the http context  
			XmlDocument document1 = new XmlDocument();
			document1.XmlResolver = null;
			document1.LoadXml(queryString);
			XmlNode root = document1.FirstChild;
			foreach (XmlNode node1 in root.ChildNodes)
			{
				Hashtable context = new Hashtable();
				foreach (XmlAttribute attribute in node1.Attributes)
				{
					string decodedContext = attribute.Value;
					decodedContext = HttpUtility.UrlDecode(decodedContext, System.Text.Encoding.Default);
					decodedContext = HttpUtility.HtmlDecode(decodedContext);
					// The client encodes apostrophes as "^^", and this turns them back into "'".
					while (decodedContext.IndexOf("^^") != -1)
						decodedContext = decodedContext.Replace("^^", "'");
					context.Add(attribute.Name, decodedContext);
				}

				// get the control whose from which the smart callback was initiated and call its smart
				// callback handler
				if (page != null)
				{
					// The cast throws when the id belongs to a non-WebControl, and a missing "id"
					// attribute gives FindControl a null.
					WebControl control = (WebControl)page.FindControl((string)context["id"]);
					if (control != null)
					{
						RegisterControl(control, context);
					}
				}
			}
		}

		/// <summary>
		/// Creates the response string that is returned to the client and passed as the parameter
		/// to the smart callback processing javascript.
		/// </summary>
		public string EmitResponse()
		{
			// start with a string writer
			StringWriter output = new StringWriter(CultureInfo.InvariantCulture);

			// this is the start of the serialized response.  
			// _ig_start tells the client code that the bit in the middle
			// is the response.  The bit in the middle contains all the info 
			// the client processing code needs
			output.Write("111 _ig_start[");
			bool first = true;
			foreach (Triplet registeredControl in RegisteredControls)
			{
				if (!first)
					output.Write(",");

				first = false;

				// the elements in the outputExpando are the uniqueID of the web control (so
				// we can match it on the client side) and any custom smart callback cargo, which
				// could be an HTML string containing an updated user interface (or could just be text
				// if we want to trigger something at the client or just retrieve some data)
				WebControl control = (WebControl)registeredControl.First;
				output.Write("[\"" + control.UniqueID + "\",\"");
				StringWriter controlResponse = (StringWriter)registeredControl.Third;
				string r = "";
				if (controlResponse != null)
				{
					r = controlResponse.GetStringBuilder().ToString();
					// Double quotes become '^' and newlines become "ig_NL" so the payload fits in
					// a JavaScript string literal; CRLF is dropped entirely.
					r = r.Replace("\"", "^");
					r = r.Replace("\r\n", "");		// added this line since the replace below wasn't catching all
					r = r.Replace("\n", "ig_NL");
				}

				output.Write(r);
				output.Write("\"]");
			}

			// end the serialized response (need this as a marker)
			output.Write("]_ig_end");
			output.Flush();
			return output.GetStringBuilder().ToString();
		}

		/// <summary>
		/// Gets the <see cref="XmlTextWriter"/> that can be used to.
		/// </summary>
		/// <param name="control">The control to be notified of viewstate changes.</param>
		/// <returns>An XmlWriter against which XML write method calls can be made.</returns>
		public XmlTextWriter GetXmlWriter(WebControl control)
		{
			if (control == null)
				throw new Exception("SmartCallback.GetXmlWriter must have a WebControl reference to associate with it.");

			StringWriter resultWriter = new StringWriter(CultureInfo.InvariantCulture);
			XmlTextWriter xmlWriter = new XmlTextWriter(resultWriter);
			// Only the last writer requested for a control is kept; a writer for a control that is
			// not registered is never emitted.
			AddWriterToList(control, resultWriter);
			return xmlWriter;

		}

		/// <summary>
		/// Gets the <see cref="HtmlTextWriter"/> that can be used to.
		/// </summary>
		/// <param name="control">The control to be notified of viewstate changes.</param>
		/// <returns>An HtmlTextWriter against which HTML write method calls can be made.</returns>
		public HtmlTextWriter GetHtmlTextWriter(WebControl control)
		{
			if (control == null)
				throw new Exception("SmartCallback.GetXmlWriter must have a WebControl reference to associate with it.");

			StringWriter resultWriter = new StringWriter(CultureInfo.InvariantCulture);
			HtmlTextWriter htmlWriter = new HtmlTextWriter(resultWriter);
			AddWriterToList(control, resultWriter);
			return htmlWriter;
		}

		/// <summary>
		/// Gets the stringWriter unassociated with any control.
		/// </summary>
		/// <param name="control">The control to be notified of viewstate changes.</param>
		/// <returns>A StringWriter which can write to a string buffer.</returns>
		public StringWriter GetStringWriter(WebControl control)
		{
			if (control == null)
				throw new Exception("SmartCallback.GetXmlWriter must have a WebControl reference to associate with it.");

			StringWriter resultWriter = new StringWriter(CultureInfo.InvariantCulture);
			AddWriterToList(control, resultWriter);
			return resultWriter;
		}

		private bool AddWriterToList(WebControl control, StringWriter stringWriter)
		{
			foreach (Triplet controlInfo in RegisteredControls)
			{
				WebControl w = (WebControl)controlInfo.First;
				if (w == control)
				{
					controlInfo.Third = stringWriter;
					return true;
				}
			}
			// didn't find the control
			return false;
		}
	}
}
