/*
 * Reads three colour settings from special comment lines in a style file and exposes them as
 * read-only properties. Assigning FilePath, directly or through the public constructor, reads the
 * file at once via LoadProps. Assigning a path equal to the current one, ignoring case, does
 * nothing.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.UI;

namespace ValteMex.Orion.Web
{
	public class DynamicStyle
	{
        private string _filePath;

		// Properties to extract
		// BackgroundColor
		private string _defaultBackgroundColor;
		// AltBackgroundColor
		private string _altBackgroundColor;
		// GrooveColor
		private string _grooveColor;


		private DynamicStyle()
		{
				
		}

        public DynamicStyle(string filePath)
        {
            FilePath = filePath;
        }

		private void LoadProps()
		{
            using (StreamReader stream = new StreamReader(FilePath))
			{

				string line;

				Regex properLine = new Regex(@"^/\* \s* \w* \s* = \s* \S* \s* \*/$", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

				while ((line = stream.ReadLine()) != null)
				{
                    line = line.Trim();

					if (properLine.IsMatch(line))
					{
						line = line.Substring(2, line.Length - 4).Trim();
						int equalSignIndex = line.IndexOf('=');

						string propertyName = line.Substring(0, equalSignIndex).Trim();
						string propertyValue = line.Substring(equalSignIndex + 1).Trim();

						// Names compare ignoring case; unknown names are skipped, and a repeated
						// name keeps its last value.
						if (propertyName.Equals("DefaultBackgroundColor", StringComparison.InvariantCultureIgnoreCase))
						{
							_defaultBackgroundColor = propertyValue;
						}
						else if (propertyName.Equals("AlternateBackgroundColor", StringComparison.InvariantCultureIgnoreCase))
						{
							_altBackgroundColor = propertyValue;
						}
						else if (propertyName.Equals("GrooveColor", StringComparison.InvariantCultureIgnoreCase))
						{
							_grooveColor = propertyValue;
						}
					}
				}
			}
		}

		public string FilePath
		{
			get
			{
				return _filePath;
			}
			set
			{
				// set only when the value is not the same as the one already stored
				if (!value.Equals(FilePath, StringComparison.InvariantCultureIgnoreCase))
				{
					_filePath = value;
					// Fields are only overwritten for names the file contains, so a value read
					// from an earlier file stays when the new file lacks that name.
					LoadProps();
				}
			}
		}

		public string DefaultBackgroundColor
		{
			get
			{
				return _defaultBackgroundColor;
			}
		}

		public string AlternateBackgroundColor
		{
			get
			{
				return _altBackgroundColor;
			}
		}

		public string GrooveColor
		{
			get
			{
				return _grooveColor;
			}
		}

	}
}
