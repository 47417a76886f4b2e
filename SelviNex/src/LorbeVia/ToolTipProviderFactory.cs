namespace LorbeVia
{
    /// <summary>
    /// Creates the tooltip providers of the forms and pages.
    /// </summary>
    public static class ToolTipProviderFactory
    {
        public static ToolTipProvider CreateToolTipProvider()
        {
            return new ToolTipProvider();
        }
    }
}
