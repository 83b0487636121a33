/*
 * Status icon provider contract: it names the entities it covers and gives an image path by
 * entity, status number and size, with an optional hint.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Web.UI.StatusIcons
{
	public interface IStatusIconProvider
	{
		IEnumerable<String> EntityNames { get; }
		String GetImagePath(string entityName, int entityStatus, StatusIconSize imageSize);
		String GetImagePath(string entityName, int entityStatus, StatusIconSize imageSize, string hint);
	}
}
