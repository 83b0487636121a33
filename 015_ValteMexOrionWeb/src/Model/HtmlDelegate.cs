/*
 * Callback signature that takes an untyped argument array and returns a string.
 */
using System;

namespace ValteMex.Orion.Web.Model
{
	public delegate String HtmlDelegate(object[] parameters);
}
