namespace ValteMex.Orion.Pollers.Framework
{
    /// <summary>
    /// What an inventory found, and whether it could ask at all.
    /// </summary>
    public abstract class InventoryResultBase
    {
        protected InventoryResultBase()
        {
            Outcome = ResultState.Success;
        }

        public ResultState Outcome { get; set; }

        public string ErrorMessage { get; set; }
    }
}
