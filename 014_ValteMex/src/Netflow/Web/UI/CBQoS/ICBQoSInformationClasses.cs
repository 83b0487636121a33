/*
 * Declares the inputs of a control that lists class details: a nesting level, the classes, the
 * interface ID and a row counter. The row counter has a setter but no getter.
 */
using System.Collections.Generic;
using System.Web.UI;
using ValteMex.Netflow.Web.DAL.CBQoS;

namespace ValteMex.Netflow.Web.UI.CBQoS
{
	public interface ICBQoSInformationClasses
	{
		int Level { get; set; }

		/// <summary>
		/// PersistenceMode.Attribute marks a property as persisted as an attribute in page markup.
		/// </summary>
		[PersistenceMode(PersistenceMode.Attribute)]
		IEnumerable<CBQoSClassDetail> CBQoSClasses { get; set; }

		[PersistenceMode(PersistenceMode.Attribute)]
		int InterfaceID { get; set; }

		CBQoSRowNumberCounter RowCounter { set; }
	}
}
