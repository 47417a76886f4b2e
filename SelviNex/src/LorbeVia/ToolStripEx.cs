namespace LorbeVia
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// Win32 message and result values for WM_MOUSEACTIVATE. The private constructor keeps the
    /// class from being instantiated.
    /// </summary>
    internal sealed class NativeConstants
    {
        // Message min. supported OS
        // -----------------------------
        // WM_MOUSEACTIVATE  Windows NT 3.51, Windows 95: Included in Windows NT 3.51 and Windows 95 and later.

        internal const uint WM_MOUSEACTIVATE = 0x21u;

        // Message return codes min. supported OS
        // -----------------------------
        // MA_ACTIVATE       Windows NT 3.51, Windows 95: Included in Windows NT 3.51 and Windows 95 and later.
        // MA_ACTIVATEANDEAT Windows NT 3.51, Windows 95: Included in Windows NT 3.51 and Windows 95 and later.
        // MA_NOACTIVATE     Windows NT 3.51, Windows 95: Included in Windows NT 3.51 and Windows 95 and later.
        // MA_NOACTIVATEANDEAT Windows NT 4.0, Windows 98: Included in Windows NT 4.0 and later and in Windows 98 and later.

        internal const uint MA_ACTIVATE				= 0x01u;
        internal const uint MA_ACTIVATEANDEAT		= 0x02u;
        internal const uint MA_NOACTIVATE			= 0x03u;
        internal const uint MA_NOACTIVATEANDEAT		= 0x04u;

        // Private constructor
        private NativeConstants() {
            }
        }

    /// <summary>
    /// A toolstrip which, once ClickThrough is switched on, also handles a
    /// mouse click when its form is not active. The click activates the
    /// form and is passed on to the toolstrip item as well, instead of being
    /// discarded.
    /// 
    /// This is done by intercepting the WM_MOUSEACTIVATE Windows Message:
    /// if the system is about to activate the form and discard the click,
    /// the result is changed so the form is activated and the click is
    /// processed.
    /// </summary>
    public class ToolStripEx : ToolStrip
    {
        #region Fields

        private bool m_clickThrough; // to implement the new default behavior

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Gets/Sets whether the &quot;click through&quot; switch is activated.
        /// </summary>
        [Category("Behavior"), DefaultValue(false)]
        public bool ClickThrough {
            get { return this.m_clickThrough; }
            set {
                this.m_clickThrough = value;
            }
        }

        #endregion // Properties

        #region Protected Event Handlers

        /// <summary>
        /// Focus is taken before the base raises ItemClicked, so handlers already see this strip
        /// focused.
        /// </summary>
        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            // When the user clicks the control, we want to focus it. Note that
            // the .NET toolstrip control doesn't do this under certain
            // circumstances.
            this.Focus();
            base.OnItemClicked(e);
        }

        #endregion // Protected Event Handlers

        #region Privates/Internals

        protected override void WndProc(ref Message m)
        {
            // The base runs first, so m.Result holds the default answer before it is checked.
            base.WndProc(ref m); // using anyway
            
            if (m_clickThrough) {
                // Only MA_ACTIVATEANDEAT is rewritten; MA_NOACTIVATE and the other results pass
                // through unchanged. With ClickThrough off, nothing is changed.
                if (m.Msg == NativeConstants.WM_MOUSEACTIVATE &&
                    m.Result == (IntPtr)NativeConstants.MA_ACTIVATEANDEAT) {
                    // Activate the window without discarding the mouse
                    // click.
                    m.Result = (IntPtr)NativeConstants.MA_ACTIVATE;
                }
            }
        }

        #endregion // Privates/Internals
    }
}
