/*
 * Groups resource templates under a titled category. Folders are added one at a time, and their
 * templates are appended to a single flat list exposed as ResourceTemplates. Categories sort by
 * Position and count as equal when their Titles match ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using ValteMex.Logging;

namespace ValteMex.Orion.Web
{
	public class ResourceTemplateCategory : IComparable<ResourceTemplateCategory>
	{
		private static readonly Log myLog = new Log();

		private readonly List<ResourceTemplateFolder> _folders = new List<ResourceTemplateFolder>();

		private readonly List<ResourceTemplate> _templates = new List<ResourceTemplate>();

		public readonly string Title;
		public readonly string SubTitle;
		public readonly int Position;
		

		public ResourceTemplateCategory(string title, string subtitle, int position)
		{
			Title = title;
			SubTitle = subtitle;
			Position = position;
		}

        /// <summary>
        /// This returns the internal list itself, so changes made through it alter the category's
        /// contents.
        /// </summary>
        public IList<ResourceTemplate> ResourceTemplates
		{
			get { return _templates; }
		}

		internal void Add(ResourceTemplateFolder folder)
		{
			// The duplicate check relies on the folder's own Equals. A duplicate is only logged,
			// so its templates are never appended a second time.
			if (_folders.Contains(folder))
			{
				myLog.WarnFormat(
					"Ignoring duplicate folder; ResourceTemplateCategory {0} already has a ResourceTemplateFolder with virtual path {1}.",
					Title, folder.VirtualPath);
			}
			else
			{
				_folders.Add(folder);
				_templates.AddRange(folder.ResourceTemplates);
			}
		}

		public int CompareTo(ResourceTemplateCategory other)
		{
			// other is dereferenced, so comparing against null throws. Categories with the same
			// Position compare as 0.
			return (Position.CompareTo(other.Position));
		}

		public override bool Equals(object obj)
		{
			// A non-category argument, including null, gives false.
			return (obj is ResourceTemplateCategory)
			       && (Title.Equals(((ResourceTemplateCategory) obj).Title, StringComparison.InvariantCultureIgnoreCase));
		}

		public override int GetHashCode()
		{
			return Title.GetHashCode();
		}
	}
}
