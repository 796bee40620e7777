namespace TellaDor.Configuration
{
    /// <summary>
    /// Models the licence check is asked about besides the products (whose model is their
    /// Product_Id).
    /// </summary>
    public static class ProductModel
    {
        public enum Simulators
        {
            /// <summary>
            /// The launcher, apart from every product id.
            /// </summary>
            LAUNCHER_TOOL = 0
        }
    }
}
