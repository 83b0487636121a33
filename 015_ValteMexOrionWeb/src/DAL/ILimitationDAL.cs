/*
 * Declares the storage contract for limitations: create one from a type and item strings, fetch
 * one by ID, update or delete it, and read its names, net object IDs and type details.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Web.DAL
{
	public interface ILimitationDAL
	{
		Limitation CreateNewLimitation(LimitationType type, string[] items);
		void DeleteLimitation(int limitationID);
		IEnumerable<LimitationType> GetAllLimitationTypes();
		string[] GetDisplayNames(Limitation limit);
		string GetFieldTypeName(LimitationType type);
		Limitation GetLimitationByID(int limitationID);
		LimitationType GetLimitationTypeByID(int typeID);
		Dictionary<string, string> GetNameValuePairs(Limitation limit);
		string[] GetNetObjectIDs(Limitation limit);
		bool IsBitField(LimitationType type);
		bool IsText(LimitationType type);
		void Update(Limitation limit, string[] items);
	}
}
