/*
 * Streams chart images kept in session state under the ChartID query value, but only when the KxRx
 * query value matches the session entry stored under that key plus "_SECU_KEY". Keys ending in
 * "MS" are treated as SVG: the stored MemoryStream is written as-is, or a small generated "Access
 * Denied!" SVG is written instead. Other keys are read as Bitmaps and encoded in the configured
 * format, with a shared blank bitmap sent when the lookup or key check fails. Outside design time,
 * Render clears the response, writes only image bytes and ends the request, so no page markup
 * follows.
 */
using System;
using System.Web;
using System.Web.UI;
using Infragistics.UltraChart.Shared.Styles;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.IO;

/// <summary>
/// Image Pipe streams byte blocks of the image returned by Chart Generator thru the web server 
/// to client browser
/// 
/// This can also be used for securing images - by checking for a valid key that is confirmed 
/// to belong to the given session
/// </summary>
namespace ValteMex.Orion.Web.Charting
{
    public class SecureImagePipe : System.Web.UI.Control
    {
        #region Member Variables

        /// <summary>
        /// The format actually used for encoding and for the content type; the ImageType setter
        /// keeps it in step with supportedImageType.
        /// </summary>
        System.Drawing.Imaging.ImageFormat imgType = System.Drawing.Imaging.ImageFormat.Png;
        Infragistics.UltraChart.Shared.Styles.SupportedImageType supportedImageType = Infragistics.UltraChart.Shared.Styles.SupportedImageType.PNG;
        bool pragmaNoCache = true;
        /// <summary>
        /// Shared by all instances; it is painted white once and locked while it is encoded, so
        /// concurrent requests do not save the same Bitmap at the same time.
        /// </summary>
        static Bitmap ErrorImage = new Bitmap(100, 100);
        /// <summary>
        /// Set after the first painting so later constructions skip it.
        /// </summary>
        static bool ImageCreated = false;

        #endregion //Member Variables


        #region Constructors

        public SecureImagePipe()
        {
            CreateErrorImage();
        }

        #endregion

        #region Event Handlers

        // verifies, if the key is valid for the session
        bool CheckKey(string givenKey, object fromSession)
        {
            // The session value may be a single string or a string array. A string must equal
            // givenKey exactly, and an array passes if any element equals it. Null or any other
            // type denies access.
            if (fromSession != null)
            {
                if (fromSession is string)
                    return object.Equals(givenKey, fromSession);
                if (fromSession is string[])
                {
                    foreach (string s in (string[])fromSession)
                        if (s == givenKey)
                            return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Paints the shared error bitmap white; the ImageCreated flag makes this a one-time step
        /// across all instances.
        /// </summary>
        private static void CreateErrorImage()
        {
            if (ImageCreated)
                return;
            using (Graphics g = Graphics.FromImage(ErrorImage))
            {
                g.FillRectangle(new SolidBrush(Color.White), 0, 0, 99, 99);
            }
            ImageCreated = true;
        }

        /// <summary>
        /// At run time there is no Site, so this returns false and the image path in Render is
        /// taken.
        /// </summary>
        bool IsDesignMode()
        {
            if (Site != null)
                return Site.DesignMode;
            return false;
        }

        protected override void Render(HtmlTextWriter output)
        {
            if (IsDesignMode() == false)
            {
                string key = Context.Request.QueryString["ChartID"];
                string kwid = Context.Request.QueryString["KxRx"];
                // Drops any buffered page output so only the image bytes reach the client.
                Context.Response.Clear();
                
                if (pragmaNoCache)
                {
                    Context.Response.AddHeader("pragma", "no-cache"); // http://support.microsoft.com/kb/323732
                }

                bool imageSent = false;
                // SVG charts are stored in session as a MemoryStream, and their keys end in "MS";
                // any other key falls through to the Bitmap lookup below.
                if (key != null && key.EndsWith("MS"))
                {
                    // svg
                    Context.Response.ContentType = "image/svg+xml";

                    MemoryStream memStream = (MemoryStream)Context.Session[key];
                    byte[] buffer = memStream != null ? memStream.ToArray() : null;
                    // Both a stored stream and a matching key are needed; otherwise the client
                    // gets the generated denial image with the same SVG content type.
                    if (memStream != null && CheckKey(kwid, Context.Session[key + "_SECU_KEY"]))
                    {
                        Context.Response.OutputStream.Write(buffer, 0, buffer.Length);
                    }
                    else
                    {
                        // access denied svg
                        memStream = new MemoryStream();
                        // Builds a 50x50 ASCII-encoded SVG with the text at (5,25), in memory,
                        // then copies it to the response.
                        XmlTextWriter writer = new XmlTextWriter(memStream, System.Text.Encoding.ASCII);
                        writer.Formatting = Formatting.Indented;
                        writer.WriteStartDocument();
                        writer.WriteStartElement("svg");
                        writer.WriteAttributeString("width","50");
                        writer.WriteAttributeString("height","50");
                        writer.WriteStartElement("text");
                        writer.WriteAttributeString("x","5");
                        writer.WriteAttributeString("y","25");
                        writer.WriteString("Access Denied!");

                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                        writer.Flush();
                        writer.Close();

                        buffer = memStream.ToArray();
                        Context.Response.OutputStream.Write(buffer, 0, buffer.Length);
                    }

                    // Ends the request here so the Bitmap path and the trailing line break below
                    // are not written after the SVG.
                    Context.Response.End();
                    return;
                }

                Bitmap bmp;
                // A session entry under this key must be a Bitmap or null; an entry of any other
                // type makes this cast throw.
                bmp = (Bitmap)Context.Session[key];
                if (bmp != null && CheckKey(kwid, Context.Session[key + "_SECU_KEY"]))
                {
                    StreamTheImage(bmp);
                    imageSent = true;

                }

                // Covers both a missing bitmap and a failed key check, so a denied request still
                // gets a valid image of the configured type.
                if (imageSent == false)
                {
                    lock (ErrorImage)
                    {
                        StreamTheImage(ErrorImage);
                    }
                }

                // to signify end of binary data load from which Image URL is sending
                Context.Response.Write("\r\n");

                Context.Response.Flush();
                Context.Response.End();
                // terminate furthur propogation to AFTER_HTTP_END handlers
                return;
            }

            // For Design Time Only
            output.WriteLine("<table cellspacing=5 border=1><tr><td bgcolor=yellow><b>"
                + "Infragistics SecureImagePipe<sup>TM</sup></b>"
                + "&nbsp;&nbsp;(image/" + imgType.ToString().ToLower()
                + ") </td></tr></table>");
        }


        /// <summary>
        /// Used for resetting the ImageType Property.
        /// Resets back to ImageType.PNG
        /// </summary>
        public void ResetImageType()
        {
            // Only the public setting is reset here; imgType, which drives encoding, changes only
            // through the ImageType setter.
            this.supportedImageType = Infragistics.UltraChart.Shared.Styles.SupportedImageType.PNG;
        }

        /// <summary>
        /// Used for determining if ImageType was changed from the default
        /// </summary>
        protected bool ShouldSerializeImageType()
        {
            return (this.supportedImageType != Infragistics.UltraChart.Shared.Styles.SupportedImageType.PNG);
        }

        /// <summary>
        /// Used for determining if PragmaNoCache was changed from the default
        /// </summary>
        protected bool ShouldSerializePragmaNoCache()
        {
            return !this.pragmaNoCache;
        }

        /// <summary>
        /// PNG, TIFF and BMP are encoded into a MemoryStream and then copied out, because these
        /// GDI+ encoders need a seekable stream and the response stream is not one. JPEG is saved
        /// straight to the response.
        /// </summary>
        void StreamTheImage(Bitmap bmp)
        {
            // The content type comes from the format name; for example ImageFormat.Png gives
            // "Png", so the type is "image/png".
            Context.Response.ContentType = "image/" + imgType.ToString().ToLower();
            Stream stream;
            if (imgType == ImageFormat.Png || imgType == ImageFormat.Tiff || imgType == ImageFormat.Bmp)
            {
                // http://support.microsoft.com/kb/323573/en-us
                stream = new MemoryStream();
            }
            else
            {
                stream = Context.Response.OutputStream;
            }
            bmp.Save(stream, this.imgType);

            if (stream is MemoryStream)
            {
                byte[] buffer = ((MemoryStream)stream).ToArray();
                Context.Response.OutputStream.Write(buffer, 0, buffer.Length);
            }
        }
        #endregion //Event Handlers


        #region Properties
        /// <summary>
        /// This control does not maintain view_state, so this is defaulted to false.
        /// </summary>
        public override bool EnableViewState
        {
            // Fixed at false; the control keeps no state between requests.
            get { return false; }
        }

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


        public SupportedImageType ImageType
        {
            get { return this.supportedImageType; }
            set
            {
                this.supportedImageType = value;

                // Keeps imgType in step with the chosen type. A value outside these four cases is
                // stored, but imgType keeps its previous format, so encoding does not change.
                switch (this.supportedImageType)
                {
                    case Infragistics.UltraChart.Shared.Styles.SupportedImageType.JPEG:
                        this.imgType = System.Drawing.Imaging.ImageFormat.Jpeg;
                        break;

                    case Infragistics.UltraChart.Shared.Styles.SupportedImageType.BMP:
                        this.imgType = System.Drawing.Imaging.ImageFormat.Bmp;
                        break;

                    case Infragistics.UltraChart.Shared.Styles.SupportedImageType.PNG:
                        this.imgType = System.Drawing.Imaging.ImageFormat.Png;
                        break;

                    case Infragistics.UltraChart.Shared.Styles.SupportedImageType.TIFF:
                        this.imgType = System.Drawing.Imaging.ImageFormat.Tiff;
                        break;

                    default:
                        break;
                }
            }
        }

        public bool PragmaNoCache
        {
            get { return this.pragmaNoCache; }
            set { this.pragmaNoCache = value; }
        }

        public override bool Visible
        {
            get { return true; } // ensures the pipe gets rendered even when it is not within ChartGridContainer
        }


        #endregion // Properties
    }
}
