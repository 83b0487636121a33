using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Render;
using System.IO;
using System.Text.RegularExpressions;

namespace Infragistics.WebUI.UltraWebChart
{
	public class WebDeploymentScenario : ChartAppearance
	{
		internal const string DeffilePath = "ChartImages";
		internal const string DefimageURL = "ChartImages/Chart_#SEQNUM(100).png";
		private string filePath = DeffilePath;
		private string imageURL = DefimageURL;
		private string imageURLResolved1 = "";
		private string imageURLResolved2 = "";
		private string filePathResolved1 = "";
		private string filePathResolved2 = "";
		private ImageDeploymentScenario scenario;
		private ImageFormat imageFormat = ImageFormat.Png;
		private RenderingType renderingType;

		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("Web_SR_53")]
		public string ImageURLResolved1
		{
			get
			{
				return imageURLResolved1;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("Web_SR_53")]
		public string ImageURLResolved2
		{
			get
			{
				return imageURLResolved2;
			}
		}
	
		[DefaultValue(DefimageURL)]
		[NotifyParentProperty(true)]
		[LocalizedDescription("Web_SR_54")]
		public string ImageURL
		{
			get
			{
				return imageURL;
			}
			set
			{
				imageURL = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeImageURL()
		{
			// The designer only persists the template when it differs from the default.
			return imageURL != null && !imageURL.Equals(WebDeploymentScenario.DefimageURL);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetImageURL()
		{
			this.ImageURL = WebDeploymentScenario.DefimageURL;
		}

		[DefaultValue(DeffilePath)]
		[LocalizedDescription("Web_SR_55")]
		[NotifyParentProperty(true)]
		public string FilePath
		{
			get
			{
				return filePath;
			}
			set
			{
				filePath = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeFilePath()
		{
			return filePath != null && !filePath.Equals(WebDeploymentScenario.DeffilePath);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetFilePath()
		{
			this.FilePath = WebDeploymentScenario.DeffilePath;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string FilePathResolved1
		{
			get
			{
				return filePathResolved1;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string FilePathResolved2
		{
			get
			{
				return filePathResolved2;
			}
		}

		[NotifyParentProperty(true)]
		[DefaultValue(ImageDeploymentScenario.FileSystem)]
		[LocalizedDescription("Web_SR_56")]
		public ImageDeploymentScenario Scenario
		{
			get
			{
				return scenario;
			}
			set
			{
				scenario = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeScenario()
		{
			return (this.Scenario != ImageDeploymentScenario.FileSystem);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetScenario()
		{
			this.Scenario = ImageDeploymentScenario.FileSystem;
		}

		[NotifyParentProperty(true)]
		[DefaultValue(typeof(ImageFormat), "Png")]		
		[LocalizedDescription("Web_SR_57")]		
		public System.Drawing.Imaging.ImageFormat ImageType
		{
			get
			{
				return imageFormat;
			}
			set
			{
				imageFormat = value;
			}
		}

        /// <summary>
        /// Gets or sets the rendering type. Rendering type can be: Image, SVG (Scalable Vector Graphics) or Flash (Macromedia SWF format).
        /// </summary>
        /// <value>The type of the rendering.</value>
        /// <remarks>
        /// <para>The RenderingType property allow users to choose which type of rendering they want to use for the chart. 
        /// There are 3 built-in types: Image (gif, jpeg or png), SVG (Scalable Vector Graphics) or Flash (Macromedia SWF format). 
        /// </para>
        /// </remarks>
		[NotifyParentProperty(true)]
		[DefaultValue(RenderingType.Image)]
		[Description("Gets or sets the rendering type. Rendering type can be: Image, SVG (Scalable Vector Graphics) or Flash (Macromedia SWF format).")]
		public RenderingType RenderingType
		{
			get
			{
				return renderingType;
			}
			set
			{
				renderingType = value;
				// Changing the rendering type triggers a refresh of the owning chart.
				UpdateAll(false, false);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeImageType()
		{
			return (this.ImageType != ImageFormat.Png);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetImageType()
		{
			this.ImageType = ImageFormat.Png;
			
		}

		[EditorBrowsable(EditorBrowsableState.Never)]	
		public bool ShouldSerialize()
		{
			// True if any single setting differs from its default.
			return this.ShouldSerializeFilePath()
				|| this.ShouldSerializeImageType()
				|| this.ShouldSerializeImageURL()
				|| this.ShouldSerializeScenario()
				|| this.RenderingType != RenderingType.Image;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Reset()
		{
			this.ResetFilePath();
			this.ResetImageType();
			this.ResetImageURL();
			this.ResetScenario();
			this.RenderingType = RenderingType.Image;
		}


		public WebDeploymentScenario()
		{
		}
	
		public WebDeploymentScenario(IChartComponent component):base(component)
		{
		}

		public override string ToString()
		{
			// Shown in the property grid as the deployment scenario name.
			return scenario.ToString();
		}

		#region Filename Calculation Functions

		/// <summary>
		/// This method resolves the image URLs and file paths from the image name template.
		/// This method will cause a search to be conducted against the destination directory
		/// based on the existing image name template for the target UltraChart control.
		/// The parameter (n) found in the #SEQNUM entry limits the sequence to n file names,
		/// numbered 0 to n - 1.
		/// We will query files based on the filename conventions and 
		/// locate the number following the most recently written file in the sequence.
		/// A query that results in an empty set will simply produce a 0 as the next name in the sequence.
		/// </summary>
		public void UpdateCircularFilenames(string mappedPath)
		{
			// Stays -1 when no existing file matches, so the increment below yields 0 as the first
			// sequence number.
			long matchingNumber = -1;
			// Without a #SEQNUM token no cycle length is read and the template is used as the file
			// name unchanged.
			long max = 1;
			

			string s = this.ImageURL;

			string prefix = "";

			// Everything before the last slash becomes a URL prefix, e.g.
			// "ChartImages/Chart_#SEQNUM(100).png" gives prefix "ChartImages/" and name
			// "Chart_#SEQNUM(100).png".
			string[] splt = s.Split(new char [] {'/'});

			if (splt.Length > 1)
			{
				// if slashes are presend, need to combine
				for (int ix=splt.Length - 2; ix > -1; ix--)
				{
					prefix = splt[ix] + "/" + prefix;
				}

				s = splt[splt.Length - 1];
			}


			string originalFileName = (string) s.Clone();
			string fileMask = (string) s.Clone();

			// Matches the token with optional whitespace, e.g. "#SEQNUM ( 100 )"; group 1 holds
			// the cycle length.
			string pattern = @"#SEQNUM\s*\(\s*(\d+)\s*\)";
			
			DateTime compareDate = DateTime.MinValue;

			if (Regex.Match(s,pattern).Success)
			{
				MatchCollection mc = Regex.Matches(s, pattern);
				// Only the first token sets the cycle length; a value too large for long makes
				// long.Parse throw.
				max = long.Parse(mc[0].Groups[1].Value);
				// Turns the name into a directory wildcard, e.g. "Chart_*.png*", for
				// Directory.GetFiles.
				s = Regex.Replace(s, pattern, "*");
				s += "*";
				// Turns the name into a regex that captures the number actually used in each
				// existing file name.
				originalFileName = Regex.Replace(originalFileName, pattern, @"\s*(\d+)\s*");
				// Placeholder kept in the final name until the next number is known.
				fileMask = Regex.Replace(fileMask, pattern, "KXRX");

				// The extension is switched for SVG and Flash output so the search and the new
				// name use the same file type.
				if (this.RenderingType == RenderingType.Svg)
				{
					s = SvgContainer.SetSvgExtension(s);
					fileMask = SvgContainer.SetSvgExtension(fileMask);
					originalFileName = SvgContainer.SetSvgExtension(originalFileName);
				}
				else if (this.RenderingType == RenderingType.Flash)
				{
					s = FlashContainer.SetSwfExtension(s);
					fileMask = FlashContainer.SetSwfExtension(fileMask);
					originalFileName = FlashContainer.SetSwfExtension(originalFileName);
				}
				
				// Throws if the mapped directory does not exist.
				string[] files = System.IO.Directory.GetFiles(mappedPath, s);
				
				foreach(string file in files)
				{
					// The pattern's dots are unescaped and it runs on the full path, so the match
					// is not anchored to the file name alone.
					MatchCollection mmc = Regex.Matches(file, originalFileName);
					if (mmc.Count > 0 && mmc[0].Success)
					{
						long no = long.Parse(mmc[0].Groups[1].Value);
						DateTime dt = System.IO.File.GetLastWriteTime(file);

						// The newest write time wins, so the cycle continues from the most
						// recently written file rather than the highest number.
						if (dt.CompareTo(compareDate) > 0)
						{
							compareDate = dt;
							matchingNumber = no;
						}
					}	
				}

				matchingNumber ++;
				// Wraps the sequence, e.g. with max 100 the file after 99 is 0; a max of 0 makes
				// this divide by zero.
				matchingNumber %= max;

				fileMask = fileMask.Replace("KXRX", matchingNumber.ToString());
			}

			this.imageURLResolved1 = prefix + fileMask;
			// The path uses a backslash separator, while the URL uses the forward-slash prefix.
			this.filePathResolved1 = mappedPath + "\\" + fileMask;

			// The second name is the first with "Base_" in front, in the same folder.
			this.imageURLResolved2 = prefix + "Base_" + fileMask;
			this.filePathResolved2 = mappedPath + "\\Base_" + fileMask;
		}
		#endregion
	}
}
