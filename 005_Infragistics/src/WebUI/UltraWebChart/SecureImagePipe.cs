using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.UltraChart.Shared.Styles;
using System.IO;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Core;
using System.Xml;

namespace Infragistics.WebUI.UltraWebChart
{
	using Infragistics.UltraChart.Resources;
	using System.Drawing.Imaging;

	/// <summary>
	/// <p class="body">The SecureImagePipe class retrieves the Bitmand image stored in session using the ChartID and the KxRx.</p> 
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(SecureImagePipe)),
	System.ComponentModel.Designer("Infragistics.WebUI.UltraWebChart.SecureImageDesigner,Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb")]	
	public class SecureImagePipe : System.Web.UI.Control
	{
		#region Member Variables

		/// <summary>
		/// Png is the default and stays in step with supportedImageType, which ResetImageType does
		/// not update.
		/// </summary>
		private ImageFormat imgType = ImageFormat.Png;
		/// <summary>
		/// One shared 100x100 error bitmap is drawn once and reused by every instance and every
		/// request.
		/// </summary>
		private static Bitmap ErrorImage = new Bitmap(100, 100);
		private static bool ImageCreated = false;

		#endregion //Member Variables

		#region Constructor
		/// <summary>
		/// <p class="body">Constructor.</p> 
		/// </summary>
		public SecureImagePipe()
		{
			CreateErrorImage();
		}

		#endregion //Constructor

		/// <summary>
		/// Creates the generic error image for SecureImagePipe.
		/// </summary>
		private static void CreateErrorImage()
		{
			// The flag is checked and set without a lock, so two instances constructed at the same
			// moment can both draw into the shared bitmap.
			if (!ImageCreated)
			{
				Graphics g = Graphics.FromImage(ErrorImage);
				Pen errPen = new Pen(Color.Red, 3);

				g.FillRectangle(new SolidBrush(Color.White), 0, 0, 99, 99);
				g.DrawRectangle(errPen, 1, 1, 97, 97);
				// The two diagonals cross the whole 100x100 image to draw a red X behind the
				// message text.
				g.DrawLine(errPen, 0, 0, 100, 100);
				g.DrawLine(errPen, 100, 0, 0, 100);

				Font f = new Font("Arial", 14);
				Brush b = new SolidBrush(Color.DarkMagenta);

				g.DrawString(SR.GetString("SR_MISSING_IMG_MSG_LINE_1"), f, b, 10, 25);
				g.DrawString(SR.GetString("SR_MISSING_IMG_MSG_LINE_2"), f, b, 10, 50);

				g.Dispose();

				ImageCreated = true;
			}
		}

		/// <summary>
		/// Checks if a given key is contained in the value from session. Values are either string or string[]
		/// </summary>
		/// <param name="givenKey">A key that has to be the checked if all keys.</param>
		/// <param name="fromSession">The set of keys from session.</param>
		/// <returns>Whether the given key exists in the 'fromSession' parameter</returns>
		private bool CheckKey(string givenKey, object fromSession)
		{
			if (fromSession == null)
				return false;

			if (fromSession is string)
			{
				// A single stored key must match exactly. A null givenKey never matches, because
				// fromSession is already known to be non-null.
				return object.Equals(givenKey, fromSession);
			}
			else if (fromSession is string[] )
			{
				// A stored array lets several valid keys be kept for one chart; any single match
				// is enough.
				foreach (string key in (string[])fromSession)
				{
					if (key == givenKey)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Main render method for Image pipe [text only].
		/// </summary>
		/// <param name="output"></param>
		protected override void Render(HtmlTextWriter output)
		{
			if (!IsDesignMode())
			{
				// Run Time
				string chartId = Context.Request.QueryString["ChartID"];
				string kxRx = Context.Request.QueryString["KxRx"];
				// Clearing the response first removes any page markup already buffered, so only
				// image bytes reach the client.
				Context.Response.Clear();

				// Make sure the images are not cached.
				//
				if (PragmaNoCache)
					Context.Response.AddHeader("pragma", "no-cache");

				bool missingImg = false;

				// Check for MetaFile
				//
				if (chartId != null && chartId.EndsWith("MS"))
				{
					Context.Response.ContentType = "image/svg+xml";

					MemoryStream ms = (MemoryStream)Context.Session[chartId];
					byte[] buffer;
					// The drawing is served only when the session holds both the drawing and a
					// matching key under the id plus "_SECU_KEY". Otherwise a small "Access
					// Denied!" SVG is written in its place.
					if (ms != null && CheckKey(kxRx,Context.Session[chartId + "_SECU_KEY"]))
					{
						buffer = ms.ToArray();
						Context.Response.OutputStream.Write(buffer, 0, buffer.Length);
					}
					else
					{
						ms = new MemoryStream();
						XmlTextWriter metawriter = new XmlTextWriter(ms, System.Text.Encoding.ASCII);
						metawriter.Formatting = Formatting.Indented;

						metawriter.WriteStartDocument();
						metawriter.WriteStartElement("svg");
						metawriter.WriteAttributeString("width", "50");
						metawriter.WriteAttributeString("height", "50");
						metawriter.WriteStartElement("text");
						metawriter.WriteAttributeString("x", "5");
						metawriter.WriteAttributeString("y", "25");
						metawriter.WriteString("Access Denied!");
						metawriter.WriteEndElement();

						metawriter.WriteEndElement();
						metawriter.WriteEndDocument();
						metawriter.Flush();
						metawriter.Close();
						
						buffer = ms.ToArray();
						Context.Response.OutputStream.Write(buffer, 0, buffer.Length);
					}
                    // Ends the request so that nothing after the SVG bytes, such as page output,
                    // is appended to the response.
                    Context.Response.End();
					return;
				}
				
				// A null chartId makes this lookup fail in the session, and the error image is
				// served.
				Bitmap img = (Bitmap)Context.Session[chartId];
				if (img != null && CheckKey(kxRx,Context.Session[chartId + "_SECU_KEY"]))
				{
					StreamTheImage(img);
					// Despite its name, missingImg set to true means the real image was sent;
					// false makes the error image go out below.
					missingImg = true;
				}
				if (!missingImg)
				{
					StreamTheImage(ErrorImage);
				}
				Context.Response.Write("\r\n");
				Context.Response.Flush();
				Context.Response.End();
			}
			else
			{
				output.WriteLine("<table cellspacing=5 border=1><tr><td bgcolor=yellow><b>Infragistics SecureImagePipe<sup>TM</sup></b>&nbsp;&nbsp;(image/" + imgType.ToString().ToLower() + ") </td></tr></table>");
			}
		}

		/// <summary>
		/// Set the header of the response then stream the image out one byte[] at a time.
		/// </summary>
		/// <param name="bmp"></param>
		private void StreamTheImage(Bitmap bmp)
		{
			Context.Response.ContentType = "image/" + imgType.ToString().ToLower();
			Stream stream = null;

			// These formats are encoded into memory first and then copied to the response. Other
			// formats, such as Jpeg, are saved straight into the output stream.
			if (imgType == ImageFormat.Png ||
				imgType == ImageFormat.Tiff ||
				imgType == ImageFormat.Bmp)
				stream = new MemoryStream();
			else
				stream = Context.Response.OutputStream;

			bmp.Save(stream, imgType);

			if (stream is MemoryStream)
			{
				byte[] buffer = ((MemoryStream)stream).ToArray();
				Context.Response.OutputStream.Write(buffer, 0, buffer.Length);
			}
		}

		#region Public Properties

		/// <summary>
		/// <P class="body">Type of image/image type served up by the image pipe </P>
		/// </summary>
		/// <value>
		/// <p class="body">A string instance indicating the image/image type being served up by the image pipe</p> 
		/// </value>
		[
		LocalizedCategory("Web_SR_0"),
		LocalizedDescription("LD_1"),

		NotifyParentProperty(true)
		]
		public SupportedImageType ImageType
		{
			get
			{
				return supportedImageType;
			}
			set
			{
				supportedImageType = value;

				// Any value outside these four cases leaves imgType unchanged from its last
				// setting.
				switch (supportedImageType)
				{
					case SupportedImageType.Jpeg:
						imgType = ImageFormat.Jpeg;
						break;
					case SupportedImageType.Bmp:
						imgType = ImageFormat.Bmp;
						break;
					case SupportedImageType.Png:
						imgType = ImageFormat.Png;
						break;
					case SupportedImageType.Tiff:
						imgType = ImageFormat.Tiff;
						break;
				} //switch

			} //set
		} //ImageType

		/// <summary>
		/// Returns if the ImageType property should be serialized into the web page.
		/// </summary>
		/// <returns>True if the value is not the default.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeImageType()
		{
			return (supportedImageType != SupportedImageType.Png);
		}

		/// <summary>
		/// Reset the ImageType property to the default. - Png
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetImageType()
		{
			// Only the enum is reset here; imgType keeps whatever format the last set chose.
			supportedImageType = SupportedImageType.Png;
		}
		private SupportedImageType supportedImageType = SupportedImageType.Png;

		/// <summary>
		/// <P class="body">If True, the image pipe sends the appropriate http headers to discourage caching of the image served up.</P>
		/// </summary>
		/// <value>
		/// <p class="body">A boolean instance indicating if the image is to bne cached or not.</p> 
		/// </value>
		[
		LocalizedCategory("Web_SR_0"),
		LocalizedDescription("LD_2")
		]
		public bool PragmaNoCache
		{
			get
			{
				return pragmaNoCache;
			}
			set
			{
				pragmaNoCache = value;
			}
		}

		/// <summary>
		/// Reutnrs if the PragmaNoCache property should be serialized to the webpage.
		/// </summary>
		/// <returns>True if the value is not the default.</returns>
		protected bool ShouldSerializePragmaNoCache()
		{
			// The default is true, so only a false value is written into the page.
			return !pragmaNoCache;
		}
		private bool pragmaNoCache = true;

		/// <summary>
		/// Gets or sets the identifier of the control.
		/// </summary>
        [
		LocalizedCategory("Web_SR_0")
		]
		public override string ID
		{
			get
			{
				return base.ID;
			}
			set
			{
				base.ID = value;
			}
		}

		/// <summary>
		/// Returns True if the control is in Design Mode; otherwise False.
		/// </summary>
		/// <returns>True if in Design Mode</returns>
		private bool IsDesignMode()
		{
			return (this.Site != null && this.Site.DesignMode);
		}

		/// <summary>
		/// Always set to false. - No ViewState needed.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override bool EnableViewState
		{
			get
			{
				// With no setter, the control never saves view state.
				return false;
			}
		}

		/// <summary>
		/// Always set the visible to true.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override bool Visible
		{
			get
			{
				return true;
			}
		}


		#endregion //Public Properties

	} //SecureImagePipe
}
