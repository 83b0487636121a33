using System.Collections;
using System.Collections.Generic;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities.Base
{
    /// <summary>
    /// Holds the arguments parsed from the query's entity reference; names that are not recognised
    /// go to CustomArguments.
    /// </summary>
    public class CustomEntityInfoArguments
    {
        public CustomEntityInfoArguments()
        {
            CustomArguments = new Dictionary<string,string>();
        }
        /// <summary>
        /// Filter - unique ID with Specified unique ID 
        /// </summary>        
        public string Filter { get; set; }
      
        public int Limit { get; set; }

        /// <summary>
        /// Value to be searched in TopKeys
        /// </summary>
        public ArrayList TopKeys { get; private set; }
        /// <summary>
        /// The single key used by Top entities; it is separate from TopKeys, which Detail entities
        /// use.
        /// </summary>
        public string TopKeyString { get; set; }
        /// <summary>
        /// Gets values for Details
        /// </summary>
        public string TopKeysString { get; private set; }

        /// <summary>
        /// Processes the passed top keys string into list.
        /// And also saves the topKeys list in specified format for future usage.
        /// </summary>
        /// <param name="topKeysString">Topkeys in format: "AND;applicationvalue128,AND;application528"</param>
        public void SaveTopKeysFromString(string topKeysString)
        {
            // Null or empty input gives an empty list, never null, while TopKeysString keeps the
            // raw input.
            if (string.IsNullOrEmpty(topKeysString))
            {
                TopKeys = new ArrayList();
            }
            else
            {
                // Splits on commas only, so "AND;a,AND;b" gives "AND;a" and "AND;b"; the semicolon
                // parts are left unparsed.
                TopKeys = new ArrayList(topKeysString.Split(','));
            }
            TopKeysString = topKeysString;
        }

        public bool Absolute { get; set; }

        public bool Rx { get; set; }

        public bool Tx { get; set; }

        /// <summary>
        /// Custom Arguments that are not predefined.
        /// Valid for Report types, which has dynamic args defined in DB
        /// </summary>
        public Dictionary<string, string> CustomArguments { get; private set; }
    }
}
