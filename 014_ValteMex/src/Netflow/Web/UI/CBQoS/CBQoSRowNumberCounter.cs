namespace ValteMex.Netflow.Web.UI.CBQoS
{
    /// <summary>
    /// Mutable row counter that can be handed around while rows are rendered; starts at zero.
    /// </summary>
    public class CBQoSRowNumberCounter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CBQoSRowNumberCounter"/> class.
        /// </summary>
        public CBQoSRowNumberCounter()
        {
            this.RowNumber = 0;
        }

        /// <summary>
        /// Gets or sets the row number.
        /// </summary>
        /// <value>
        /// The row number.
        /// </value>
        public int RowNumber { get; set; }
    }
}
