/*
 * Declares data access for autonomous systems: paged raw reads into a DataTable, and get, update
 * and delete of one item by ID.
 */
using System;
using System.Data;

namespace ValteMex.Netflow.Web.DALInterfaces
{
	public interface IAutonomousSystemsDAL
	{
		Int32 GetRawData(AutonomousSystemsDALCriteria criteria, Int32 itemCount, Int32 startIndex, out DataTable result);
		void Delete(Int32 asID);
		bool GetAutonomousSystem(Int32 asID, out AutonomousSystemItem autSyst);
		void Update(AutonomousSystemItem autSyst);
	}
}
