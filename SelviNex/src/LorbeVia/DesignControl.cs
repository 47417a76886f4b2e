namespace LorbeVia
{
    using System.Reflection;
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// Control that exposes design-mode detection, including for controls nested inside a control
    /// or form that is being designed.
    /// </summary>
    public class DesignControl : Control
    {
        public bool IsInDesignMode {
            get {
                return GetDesignMode(this);
            }
        }

        /// <summary>
        /// Tests whether the given control is displayed in design mode.
        /// </summary>
        /// <param name="control">
        /// The control to inspect.
        /// </param>
        /// <returns>
        /// True if the control is displayed in design mode (in the Visual
        /// Studio Designer); otherwise the method returns false.
        /// </returns>
        public static bool GetDesignMode(Control control)
        {
            // Walks up the parent chain because only a sited component reports DesignMode, and a
            // control nested inside a designed form or user control may have no site of its own.
            while (control != null)
            {
                PropertyInfo propertyInfo = control.GetType().GetProperty("Site");
                if (propertyInfo != null) {
                    MethodInfo methodInfo = propertyInfo.GetGetMethod();
                    // A null site means the control is not hosted by a designer at this level, so
                    // the search moves on to the parent.
                    ISite iSite = methodInfo.Invoke(control, new object[] { }) as ISite;
                    if (iSite != null && iSite.DesignMode) {
                        return true;
                    }
                }
                control = control.Parent;
            }
            return false;
        }
    }
}
