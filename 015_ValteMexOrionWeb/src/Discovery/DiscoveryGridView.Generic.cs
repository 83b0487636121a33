/*
 * A GridView subclass that keeps its sort column and direction in session state, under keys
 * prefixed with SessionPrefix, so that several grids can share one session. Rows come from the
 * OnGetDataSource delegate each time the grid binds, which happens in OnPreRender and on every
 * page change. Sorting events record the sort state, ChangeHeaders marks the sorted column with an
 * arrow, and PropertyComparer sorts the list by a property name through reflection. Clear resets
 * this state and must be given the same prefix as the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI.WebControls;
using System.Reflection;

namespace ValteMex.Orion.Web.Discovery
{
    public class DiscoveryGridView<T, U> : GridView
        where T : List<U>
    {
        public event GetDataSourceEventHandler OnGetDataSource;

        protected string SessionPrefix { get; set; }
        
        private string LastSortExpression
        {
            // These session properties need HttpContext.Current and its Session, so the grid only
            // works inside a request that has session state.
            get { return HttpContext.Current.Session[SessionPrefix + "LastSortExpression"] as string; }
            set { HttpContext.Current.Session[SessionPrefix + "LastSortExpression"] = value; }
        }

        private string CurrentSortExpression
        {
            get { return HttpContext.Current.Session[SessionPrefix + "CurrentSortExpression"] as string; }
            set { HttpContext.Current.Session[SessionPrefix + "CurrentSortExpression"] = value; }
        }

        private SortDirection CurrentSortDirection
        {
            get
            {
                // With no stored direction, ascending is assumed.
                if (HttpContext.Current.Session[SessionPrefix + "CurrentSortDirection"] != null)
                    return (SortDirection)HttpContext.Current.Session[SessionPrefix + "CurrentSortDirection"];
                else
                    return SortDirection.Ascending;
            }

            set { HttpContext.Current.Session[SessionPrefix + "CurrentSortDirection"] = value; }
        }

        public DiscoveryGridView(string sessionPrefix)
        {
            this.SessionPrefix = sessionPrefix;
        }

        // constructor visible by compiler but invisible for WebForm parser
        private DiscoveryGridView() { }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.PageIndexChanging += new GridViewPageEventHandler(DiscoveryGridView_PageIndexChanging);
            this.Sorting += new GridViewSortEventHandler(DiscoveryGridView_Sorting);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Headers are marked before binding, so the new header row is built from the updated
            // HeaderText.
            ChangeHeaders();
            BindDataSource();
        }

        private void DiscoveryGridView_Sorting(object sender, GridViewSortEventArgs e)
        {
            // Clicking the same column twice switches it to descending and clears
            // LastSortExpression, so a third click counts as a new column: "Name", then "Name"
            // gives descending, and a third "Name" keeps whatever direction the event carries.
            if (LastSortExpression == e.SortExpression) {
                e.SortDirection = SortDirection.Descending;
                LastSortExpression = null;
            }
            else {
                LastSortExpression = e.SortExpression;
            }

            CurrentSortExpression = e.SortExpression;
            CurrentSortDirection = e.SortDirection;

            ChangeHeaders();

            T dataSource = OnGetDataSource.Invoke();
            dataSource = OnGetDataSource.Invoke();

            if (dataSource == null)
                throw new Exception("DataSource cannot be null");
            // The sort applies to the list instance this call returns; a null sort expression
            // leaves the order as supplied.
            if (CurrentSortExpression != null)
                dataSource.Sort(new PropertyComparer<U>(CurrentSortExpression, CurrentSortDirection));
        }

        private void DiscoveryGridView_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Paging rebinds at once, and OnPreRender binds again later in the same request.
            PageIndex = e.NewPageIndex;
            BindDataSource();
        }

        private void ChangeHeaders()
        {
            TableRow headerRow = HeaderRow;
            // Before the first data binding there is no header row, so nothing is changed.
            if (headerRow == null)
                return;

            for (int i = 0; i < headerRow.Cells.Count; i++) {
                if (headerRow.Cells[i] is DataControlFieldCell) {
                    DataControlField column = ((DataControlFieldCell)headerRow.Cells[i]).ContainingField;
                    // Remove any previous indicators
                    Regex r = new Regex(@"\s(\u25bc|\u25b2)");
                    // Existing arrows are removed first, so repeated calls never stack them.
                    column.HeaderText = r.Replace(column.HeaderText, "");
                    // Add an indicator if the columns are sortable and sorted
                    if (column.SortExpression != null && (column.SortExpression == this.CurrentSortExpression)) {
                        if (this.CurrentSortDirection == SortDirection.Ascending)
                            column.HeaderText += " ▲"; //&#9650;
                        else
                            column.HeaderText += " ▼"; //&#9660;
                    }
                }
            }
        }
        private void BindDataSource()
        {
            // A grid that renders without an OnGetDataSource handler fails here with
            // ApplicationException.
            if (OnGetDataSource == null)
                throw new ApplicationException(string.Format("GetDataSource handler must be set for table {0}", this.GetType().Name));

            T dataSource = OnGetDataSource.Invoke();
            if (dataSource == null)
                throw new Exception("DataSource cannot be null");

            this.DataSource = dataSource;
            this.DataBind();
        }

        public static void Clear(string sessionPrefix)
        {
            // Resetting of sorting values
            HttpContext.Current.Session[sessionPrefix + "LastSortExpression"] = null;
            HttpContext.Current.Session[sessionPrefix + "CurrentSortExpression"] = null;
            HttpContext.Current.Session[sessionPrefix + "CurrentSortDirection"] = null;
        }

        private class PropertyComparer<V> : IComparer<V>
        {
            public string Expression { get; set; }
            public SortDirection Direction { get; set; }

            public PropertyComparer(string expression, SortDirection direction)
            {
                this.Expression = expression;
                this.Direction = direction;
            }
            #region IComparer<V> Members

            public int Compare(V g1, V g2)
            {
                Type type = typeof(V);
                // The property is looked up by the sort expression on every comparison, and the
                // name must match its case; its value must implement IComparable, or the cast
                // throws InvalidCastException.
                System.Reflection.PropertyInfo property = type.GetProperty(Expression);
                if (property == null)
                    throw new ApplicationException(string.Format("Property {0} doesn't exist in {1} type", Expression, type.Name));

                // A null property value sorts before any non-null value.
                IComparable x = (IComparable)property.GetValue(g1, null);
                IComparable y = (IComparable)property.GetValue(g2, null);

                int result = Comparer.Default.Compare(x, y);
                // Descending only negates the result, so values that compare equal stay equal in
                // both directions.
                if (Direction == SortDirection.Descending)
                    result = -result;

                return result;
            }

            #endregion
        }

        /// <summary>
        /// Signature of OnGetDataSource, which returns the whole list of type T shown by the grid.
        /// </summary>
        public delegate T GetDataSourceEventHandler();
    }
}
