/*
 * Exception for a query that returned a number of rows other than the one expected; it carries
 * both counts so callers can inspect them. The constructors that take counts build the message
 * from a resource format string. The parameterless constructor leaves both counts at 0 and uses
 * the base message.
 */
using System;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
    public class ResultCountException : Exception
    {
        #region Private Attributes
        private int _expectedCount = 0;
        private int _actualCount = 0;
        #endregion Private Attributes

        #region Public Constructor
        public ResultCountException()
        {
            this._expectedCount = 0;
            this._actualCount = 0;
        }
        /// <summary>
        /// Resources.LIBCODE_JM0_0 receives the expected count as argument 0 and the actual count
        /// as argument 1, e.g. (1, 3) from a lookup that found three rows.
        /// </summary>
        public ResultCountException(int expectedcount, int actualcount) : base(string.Format(Resources.LIBCODE_JM0_0, expectedcount, actualcount))
        {
            this._expectedCount = expectedcount;
            this._actualCount = actualcount;
        }
        public ResultCountException(int expectedcount, int actualcount, Exception e) : base(string.Format(Resources.LIBCODE_JM0_0, expectedcount, actualcount), e)
        {
            this._expectedCount = expectedcount;
            this._actualCount = actualcount;
        }
        #endregion Public Constructor

        #region Public Properties
        public int ExpectedResultCount
        {
            get { return this._expectedCount;  }
        }

        public int ActualResultCount
        {
            get { return this._actualCount;  }
        }
        #endregion Public Properties
    }
}
