/*
 * Internal contract for storing accounts: insert, update and delete by ID, and lookup by ID or by
 * security identifier.
 */
using System.Security.Principal;

namespace ValteMex.Orion.Web.DAL
{
	interface IAccountDAL
	{
		void InsertAccount(Account account);
		Account GetAccountByAccountID(string accountID);
		Account GetAccountBySid(SecurityIdentifier sid);
		void UpdateAccount(Account account);
		void DeleteAccount(string accountID);
	}
}
