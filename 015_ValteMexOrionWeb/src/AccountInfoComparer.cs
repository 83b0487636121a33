using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Web
{
    public class AccountInfoComparer : IComparer<AccountInfo>
    {
        #region IComparer<AccountInfo> Members

        ///<summary>
        /// Method implemented to compare two AD principal users
        ///</summary>
        ///<param name="x">Instance of AD Principal user</param>
        ///<param name="y">Instance of AD Principal user</param>
        ///<returns>0 if both are equal. 1 if first element is greater than second. -1 if second element is greater than first</returns>
        public int Compare(AccountInfo x, AccountInfo y)
        {
            // Null sorts before any account.
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }

                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            // Compares in the current culture and throws when x has a null UserName.
            int retval = x.UserName.CompareTo(y.UserName);

            return retval;
        }

        #endregion
    }
}
