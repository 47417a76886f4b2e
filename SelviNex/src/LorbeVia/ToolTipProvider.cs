namespace LorbeVia
{
    using System;
    using System.Drawing;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// A control can have two different tooltips - one if the control is
    /// enabled, another if it's disabled. If they are not equal, then once
    /// control's Enabled state is changed, the assigned tooltip will be
    /// dynamically recalculated to reflect this change.
    /// </summary>
    public enum ToolTipControlState
    {
        /// <summary>
        /// Default: none of the flags is set
        /// (equivalent to Enabled | Disabled).
        /// </summary>
        NotSpecified = 0x0,

        /// <summary>
        /// Use this flag for tooltips for disabled controls.
        /// </summary>
        Disabled = 0x1,

        /// <summary>
        /// Use this flag for tooltips for enabled controls.
        /// </summary>
        Enabled = 0x2
    }

    /// <summary>
    /// Shows tooltips for enabled and disabled controls, toolstrip items and tree nodes. Tooltips
    /// for enabled controls go to the base ToolTip. All other tooltips are kept in m_toolTipInfos
    /// and shown by this class's own timer, driven by the application-wide mouse messages seen
    /// through the message filter.
    /// </summary>
    public class ToolTipProvider : ToolTip, IMessageFilter
    {
        #region Types

        /// <summary>
        /// Dictionary key that pairs a target object with one state, so one target can hold a
        /// separate text per state. Equality and hashing defer to the target's own Equals and
        /// GetHashCode.
        /// </summary>
        private class ToolTipInfoKey
        {
            private object m_associatedObject;
            private ToolTipControlState m_controlState;

            public ToolTipInfoKey(object associatedObject,
                ToolTipControlState controlState)
            {
                this.m_associatedObject = associatedObject;
                this.m_controlState = controlState;
            }

            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is ToolTipInfoKey)) {
                    return false;
                }

                ToolTipInfoKey infoKey = (obj as ToolTipInfoKey);
                return (
                       this.m_associatedObject.Equals(infoKey.m_associatedObject)
                    && this.m_controlState.Equals(infoKey.m_controlState)
                    );
            }

            public override int GetHashCode()
            {
                // Equal keys have equal targets and equal states, so the XOR of both hashes stays
                // consistent with Equals.
                return (this.m_associatedObject.GetHashCode() ^
                    this.m_controlState.GetHashCode());
            }
        }

        #endregion // Types

        #region Constants

        private const int WM_MOUSEMOVE      = 0x0200;
        private const int WM_MOUSELEAVE     = 0x02A3;

        #endregion // Constants

        #region Fields

        private IContainer components; // required for designer

        // The control whose tooltip is currently visible.
        private Control m_controlShowingToolTip;

        // The size of a tooltip which is currently being displayed.
        // This is only valid while a tooltip is being displayed.
        private Size m_toolTipSize;

        // Fields required for MouseMove->ToolTip is shown.
        private Point m_lastMouseMoveScreenPosition = Point.Empty;
        private Control m_controlAtLastMousePosition;
        private ToolStripItem m_toolStripItemAtLastMousePosition;
        private TreeNode m_treeNodeAtLastMousePosition;
        private Timer m_initialTimer = new Timer();

        // Each control/toolstrip item/treenode has two possible tooltips which can be set (one for the enabled, another one for the disabled state).
        private Dictionary<ToolTipInfoKey, string> m_toolTipInfos = new Dictionary<ToolTipInfoKey, string>();

        #endregion // Fields

        #region Constructors

        public ToolTipProvider() : this(null)
        {
        }

        public ToolTipProvider(IContainer container) : base()
        {
            if (container != null) {
                container.Add(this);
            }

            InitializeComponent();

            this.m_initialTimer = new Timer();
            this.m_initialTimer.Tick +=
                new EventHandler(this.OnInitialTimer_Tick);

            // Registering as a message filter lets the provider see WM_MOUSEMOVE for every window
            // pumped by this message loop. Dispose(true) removes the filter again.
            Application.AddMessageFilter(this);

            // Popup fires before a tooltip is drawn and carries its size. The positioning methods
            // rely on this to measure the text.
            this.Popup += new PopupEventHandler(this.On_Popup);
        }

        #endregion // Constructors

        #region Public Methods

        public void SetToolTip(Control control, string caption)
        {
            this.SetToolTip(control, caption,
                ToolTipControlState.Disabled | ToolTipControlState.Enabled);
        }

        /// <summary>
        /// Enabled text is handed to the base ToolTip, which shows it itself. Disabled text is
        /// stored here and shown by this class's timer. A null control is rejected only when the
        /// Disabled flag is set.
        /// </summary>
        public void SetToolTip(Control control, string caption,
            ToolTipControlState controlState)
        {
            if ((controlState & ToolTipControlState.Enabled) != 0) {
                base.SetToolTip(control, caption);
            }

            if ((controlState & ToolTipControlState.Disabled) != 0) {
                if (control == null) {
                    throw (new ArgumentNullException("control"));
                }

                this.SetToolTip_Internal(control, caption,
                    ToolTipControlState.Disabled);
            }
        }

        public void ClearToolTip(Control control)
        {
            this.ClearToolTip(control,
                ToolTipControlState.Disabled | ToolTipControlState.Enabled);
        }

        public void ClearToolTip(Control control,
            ToolTipControlState controlState)
        {
            // An empty caption clears the text: the base ToolTip drops it, and SetToolTip_Internal
            // removes the stored entry.
            this.SetToolTip(control, "", controlState);
        }

        public void SetToolTip(ToolStripItem toolStripItem, string caption)
        {
            this.SetToolTip(toolStripItem, caption,
                ToolTipControlState.Disabled | ToolTipControlState.Enabled);
        }

        public void SetToolTip(ToolStripItem toolStripItem, string caption,
            ToolTipControlState controlState)
        {
            if (toolStripItem == null) {
                throw (new ArgumentNullException("toolStripItem"));
            }
            this.SetToolTip_Internal(toolStripItem, caption, controlState);
        }

        public void ClearToolTip(ToolStripItem toolStripItem)
        {
            this.ClearToolTip(toolStripItem,
                ToolTipControlState.Disabled | ToolTipControlState.Enabled);
        }

        public void ClearToolTip(ToolStripItem toolStripItem,
            ToolTipControlState controlState)
        {
            this.SetToolTip(toolStripItem, "", controlState);
        }

        public void SetToolTip(TreeNode treeNode, string caption)
        {
            this.SetToolTip(treeNode, caption,
                ToolTipControlState.Disabled | ToolTipControlState.Enabled);
        }

        public void SetToolTip(TreeNode treeNode, string caption,
            ToolTipControlState controlState)
        {
            if (treeNode == null) {
                throw (new ArgumentNullException("treeNode"));
            }
            this.SetToolTip_Internal(treeNode, caption, controlState);
        }

        public void ClearToolTip(TreeNode treeNode)
        {
            this.ClearToolTip(treeNode,
                ToolTipControlState.Disabled | ToolTipControlState.Enabled);
        }

        public void ClearToolTip(TreeNode treeNode,
            ToolTipControlState controlState)
        {
            this.SetToolTip(treeNode, "", controlState);
        }

        #endregion // Public Methods

        #region Public Event Handlers (WinForms and overridden)

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
                Application.RemoveMessageFilter(this);
            }
            if (disposing) {
                this.m_initialTimer.Stop();
                this.m_initialTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    
        #endregion // Public Event Handlers (WinForms and overridden)

        #region IMessageFilter Members

        // required for mouse movement recognition over parent and child controls
        public bool PreFilterMessage(ref Message msg)
        {
            if (msg.Msg == WM_MOUSEMOVE) {
                // The low word of LParam is x and the high word is y; for example, 0x00320014
                // gives the client point (20, 50). FromHandle returns null for windows that are
                // not WinForms controls. The screen position then becomes (-1, -1) and the target
                // becomes null, so a pending tooltip is cancelled once.
                Control control = Control.FromHandle(msg.HWnd);

                // Client position within the control we're moving the mouse over.
                Point clientPos =
                    new Point(
                        unchecked((int)((long)msg.LParam) & 0xFFFF),
                        unchecked((int)((long)msg.LParam) >> 16)
                        );

                // Mouse position on screen.
                Point screenPos = (control == null) ? new Point(-1, -1) :
                    control.PointToScreen(clientPos);

                // If the mouse has moved...
                if (this.m_lastMouseMoveScreenPosition != screenPos) {

                    // Control whose screen bounds the mouse currently occupies.
                    Control newControl = (control == null) ? null :
                        GetControlAtPoint(control, screenPos);

                    // ToolStripItem whose screen bounds the mouse currently occupies.
                    ToolStrip toolStrip;
                    Point toolStripPos;
                    ToolStripItem toolStripItem;
                    // Items are hit-tested in the strip's client coordinates. GetItemAt returns
                    // null over empty strip space.
                    if (newControl is ToolStrip) {
                        toolStrip = newControl as ToolStrip;
                        toolStripPos = toolStrip.PointToClient(screenPos);
                        toolStripItem = toolStrip.GetItemAt(toolStripPos);
                    } else {
                        toolStripItem = null;
                    }

                    // TreeNode whose screen bounds the mouse currently occupies.
                    TreeNode treeNode = null;
                    // Only root nodes are iterated here. GetTreeNodeAtPoint descends into each
                    // one, and the first match wins.
                    if (newControl is TreeView) {
                        TreeView treeView = (newControl as TreeView);
                        Point tvClientPos = treeView.PointToClient(screenPos);
                        foreach (TreeNode tn in treeView.Nodes) {
                            treeNode = GetTreeNodeAtPoint(tn, tvClientPos);
                            if (treeNode != null) {
                                break;
                            }
                        }
                    }
                    
                    // If the control whose screen bounds the mouse currently occupies...
                    if (m_controlAtLastMousePosition == newControl) {

                        // Use ToolStrip logic to detect if the current ToolStripItem has changed.
                        if (newControl is ToolStrip) {
                            // Within one ToolStrip, moving over the same item, or the same empty
                            // area, only postpones the pending tooltip. Moving to another item
                            // re-arms the timer for that item, using the item's own Enabled state.
                            if (m_toolStripItemAtLastMousePosition == toolStripItem) {
                                this.RestartInitialTimer();
                            } else {
                                this.OnControlAtMousePositionChanged(
                                    toolStripItem, (toolStripItem != null) &&
                                    toolStripItem.Enabled);
                                m_toolStripItemAtLastMousePosition =
                                    toolStripItem;
                            }
                        } else

                        // Use TreeView logic to detect if the current TreeNode has changed.
                        if (newControl is TreeView) {
                            if (m_treeNodeAtLastMousePosition == treeNode) {
                                this.RestartInitialTimer();
                            } else {
                                // TreeNode has no Enabled state, so the TreeView's Enabled state
                                // decides which text applies.
                                this.OnControlAtMousePositionChanged(treeNode,
                                    (treeNode != null) &&
                                    treeNode.TreeView.Enabled);
                                m_treeNodeAtLastMousePosition = treeNode;
                            }
                        } else {
                            // For other controls, movement within the same control only postpones
                            // a pending tooltip.
                            this.RestartInitialTimer();
                        }
                    }

                    // If the control's screen bounds the mouse currently occupies has changed...
                    else {
                        // Entering a new control resets the item and node trackers. The first item
                        // or node under the pointer then counts as a change on the next move.
                        m_toolStripItemAtLastMousePosition = null;
                        m_treeNodeAtLastMousePosition = null;
                        this.OnControlAtMousePositionChanged(newControl,
                            (newControl != null) && newControl.Enabled);
                        m_controlAtLastMousePosition = newControl;
                    }

                    // Stored only when the position has changed, so repeated WM_MOUSEMOVE messages
                    // at the same point cause no work.
                    m_lastMouseMoveScreenPosition = screenPos;
                }

            } else if (msg.Msg == WM_MOUSELEAVE) {
                // WM_MOUSELEAVE from any control cancels both pending and shown tooltips,
                // whichever control sent it.
                Control control = Control.FromHandle(msg.HWnd);
                OnControl_MouseLeave(control, null);
            }

            // Returning false lets every message continue to its window; the filter only observes.
            return false;
        }

        #endregion // IMessageFilter Members

        #region Protected Event Handlers

        /// <summary>
        /// Cancels any timer or visible tooltip first, then arms the timer only when a text exists
        /// for the target in its current state. Enabled controls have no entry here, because the
        /// base ToolTip holds their text, so nothing is armed for them.
        /// </summary>
        private void OnControlAtMousePositionChanged(object newControl,
            bool enabled)
        {
            OnControl_MouseLeave(null, null);
            if (newControl != null) {

                // Check for a tooltip for this type of object.
                ToolTipControlState tcs = enabled
                    ? ToolTipControlState.Enabled
                    : ToolTipControlState.Disabled;
                ToolTipInfoKey key = new ToolTipInfoKey(newControl, tcs);
                if (m_toolTipInfos.ContainsKey(key)) {
                    // The text travels in the timer's Tag and is read back on Tick.
                    this.m_initialTimer.Interval = this.InitialDelay;
                    this.m_initialTimer.Tag = this.m_toolTipInfos[key];
                    this.m_initialTimer.Enabled = true;
                }
            }
        }

        private void OnControl_MouseLeave(object sender, EventArgs e)
        {
            if (this.m_initialTimer.Enabled) {
                this.m_initialTimer.Enabled = false;
            }

            if (this.m_controlShowingToolTip != null) {
                this.StopTimer();
                this.Hide(m_controlShowingToolTip);
                this.m_controlShowingToolTip = null;
            }

            // Toggling Active off and back on hides any tooltip the base ToolTip is showing by
            // itself, and leaves the provider active.
            if (this.Active) {
                this.Active = false;
                this.Active = true;
            }
        }

        private void OnInitialTimer_Tick(object sender, EventArgs e)
        {
            this.m_initialTimer.Enabled = false;

            string toolTipText = this.m_initialTimer.Tag as string;
            // The tooltip is shown relative to the top-level window, so the position methods
            // return coordinates in its client area.
            Control topLevelControl =
                m_controlAtLastMousePosition.TopLevelControl;
                
            Point point; // the final position of the tooltip window
            if (this.IsBalloon) {
                point = this.GetToolTipPositionBalloon(toolTipText,
                    topLevelControl);
            } else {
                point = this.GetToolTipPositionNormal(toolTipText,
                    topLevelControl);
            }

            // Show the tooltip at the position calculated relative to the mouse position.

            this.Show(toolTipText, topLevelControl, point, this.AutoPopDelay);
            // Remembered so that the next mouse change or leave can hide it.
            m_controlShowingToolTip = topLevelControl;
        }

        /// <summary>
        /// Records the size Windows chose for the tooltip. The positioning methods read it right
        /// after their off-screen Show.
        /// </summary>
        void On_Popup(object sender, PopupEventArgs e)
        {
            this.m_toolTipSize = e.ToolTipSize;
        }

        #endregion // Protected Event Handlers

        #region Helper Functions

        private void InitializeComponent() // required for Windows Forms Designer support
        {
            this.components = new Container();
        }

        /// <summary>
        /// Each requested state is handled independently. An existing entry is removed before Add,
        /// because Dictionary.Add throws on a duplicate key. A null or empty caption only removes.
        /// </summary>
        private void SetToolTip_Internal(object obj, string caption,
            ToolTipControlState controlState)
        {
            // disable handling
            if ((controlState & ToolTipControlState.Disabled) != 0) {
                ToolTipInfoKey key = new ToolTipInfoKey(obj,
                    ToolTipControlState.Disabled);

                if (string.IsNullOrEmpty(caption) ||
                    this.m_toolTipInfos.ContainsKey(key)) {
                    this.m_toolTipInfos.Remove(key);
                }
                if (!string.IsNullOrEmpty(caption)) {
                    this.m_toolTipInfos.Add(key, caption);
                }
            }

            // enable handling
            if ((controlState & ToolTipControlState.Enabled) != 0) {
                ToolTipInfoKey key = new ToolTipInfoKey(obj,
                    ToolTipControlState.Enabled);

                if (string.IsNullOrEmpty(caption) ||
                    this.m_toolTipInfos.ContainsKey(key)) {
                    this.m_toolTipInfos.Remove(key);
                }
                if (!string.IsNullOrEmpty(caption)) {
                    this.m_toolTipInfos.Add(key, caption);
                }
            }
        }

        private Point GetToolTipPositionBalloon(string toolTipText,
            Control topLevelControl)
        {
            int x, y;

            // Display potential tooltip and find out the tooltip size as a
            // first step.
            this.Show(toolTipText, topLevelControl, new Point(10000, 10000));
            this.StopTimer(); // needed, otherwise the parameters for the following Show() won't be applied
            this.Hide(topLevelControl); // need to hide again after the last Show()

            // Where am I?
            x = topLevelControl.PointToClient(Control.MousePosition).X;
            y = topLevelControl.PointToClient(Control.MousePosition).Y;
            // The working area excludes the taskbar and is taken from the monitor that shows the
            // hovered control.
            Rectangle screenRect = Screen.GetWorkingArea(
                this.m_controlAtLastMousePosition);
            int pos1 = Control.MousePosition.X, pos2 = Control.MousePosition.Y;

            // Places the tooltip above the mouse pointer if there's enough
            // space for it. Otherwise places it below.
            int fit2 = pos2 - this.m_toolTipSize.Height;
            // Example: with the pointer at screen y = 100, a tooltip 60 high and a working-area
            // top of 0, fit2 = 40, so the tooltip goes above and y -= 30. At y = 20, fit2 = -40,
            // so it goes below the cursor image.
            if (fit2 < screenRect.Top) {
                y += 30;
                // Cursor height minus hotspot Y is the part of the cursor image below the pointer
                // tip, so a tooltip placed below clears the cursor.
                y += Cursor.Current.Size.Height - Cursor.Current.HotSpot.Y;
            } else {
                y -= (this.m_toolTipSize.Height - 30);
            }

            // If the tooltip would leave the screen on the right, shift it
            // to the left of the mouse pointer. Otherwise align it with the
            // mouse pointer, as usual.
            int f = pos1 + this.m_toolTipSize.Width - 35;
            // Example: pointer x = 1800, tooltip width 300 and working-area right edge 1920 give f
            // = 2065 > 1920, so x moves left by 260.
            if (f > screenRect.Right) {
                x -= (this.m_toolTipSize.Width - 40);
            } else {
                x -= 12;
            }

            return new Point(x, y);
        }

        private Point GetToolTipPositionNormal(string toolTipText,
            Control topLevelControl)
        {
            int x, y;

            // Display potential tooltip and find out the tooltip size as a
            // first step.
            this.Show(toolTipText, topLevelControl, new Point(10000, 10000));
            this.StopTimer(); // needed, otherwise the parameters for the following Show() won't be applied
            this.Hide(topLevelControl); // need to hide again after the last Show()

            x = topLevelControl.PointToClient(Control.MousePosition).X;
            y = topLevelControl.PointToClient(Control.MousePosition).Y;
            Rectangle screenRect = Screen.GetWorkingArea(
                this.m_controlAtLastMousePosition);
            int pos1 = Control.MousePosition.X, pos2 = Control.MousePosition.Y;

            // Places the tooltip directly below the mouse pointer if there's
            // enough space for it. Otherwise places it above.
            int fit2 = pos2 + this.m_toolTipSize.Height;
            // Example: pointer y = 1000, tooltip height 50 and working-area bottom 1040 give fit2
            // = 1050, which exceeds it, so the tooltip goes above.
            if (fit2 > screenRect.Bottom) {
                y -= (this.m_toolTipSize.Height - 30);
            } else {
                y += 15;
                y += Cursor.Current.Size.Height - Cursor.Current.HotSpot.Y;
            }

            // Shift the tooltip slightly to the right if it fits on the
            // screen.
            int f = pos1 + this.m_toolTipSize.Width - 35;
            if (f <= screenRect.Right) {
                x += 4;
            }

            return new Point(x, y);
        }

        // method used mostly for ToolStripItem instances
        private Point GetTopLevelPosition(Control control, Point point)
        {
            // Adds each Location up the parent chain; the outermost control's own Location is not
            // added. Example: point (1, 1) on a button at (5, 5) inside a panel at (10, 20) on a
            // form gives (16, 26).
            if (control.Parent != null) {
                Point absPoint = new Point();
                absPoint.X = control.Location.X + point.X;
                absPoint.Y = control.Location.Y + point.Y;
                return GetTopLevelPosition(control.Parent, absPoint);
            } else {
                return point;
            }
        }

        // method used mostly for tooltip squere
        private Control GetControlAtPoint(Control parentControl,
            Point screenPos)
        {
            Control control = null;

            // Searches the collection of child controls at this level.
            foreach (Control ctrl in parentControl.Controls) {
                // Bounds are in the parent's client coordinates, hence the conversion.
                Point ctrlClientPos = parentControl.PointToClient(screenPos);
                // Children are searched in collection order, which in WinForms runs front to back
                // in z-order, so overlapping siblings resolve to the front one. Hidden children
                // are skipped, but disabled ones are still found, which is what lets disabled
                // controls get tooltips.
                if (ctrl.Visible) {
                    if (ctrl.Bounds.Contains(ctrlClientPos)) {
                        control = ctrl;
                        break;
                    }
                }
            }

            // If we haven't found a child we're over, we return the parent
            // container we started with. Otherwise we go a level deeper and
            // search inside the child we found to be in the Bounds. We keep
            // drilling down until we find the bottom - the parent container is
            // checked but it will have the correct answer because if it had
            // found any of its children (or deeper) to be the right place
            // we'll get one of them instead of itself.

            if (control == null) {
                control = parentControl;
            } else if (control.Controls != null && control.Controls.Count > 0) {
                control = GetControlAtPoint(control, screenPos);
            }

            return control;
        }
        
        private TreeNode GetTreeNodeAtPoint(TreeNode currNode,
            Point clientPos)
        {
            // Depth first: a node whose bounds contain the point is returned before its children
            // are searched.
            if (currNode.Bounds.Contains(clientPos)) {
                return currNode;
            } else {
                foreach (TreeNode tn in currNode.Nodes) {
                    TreeNode returnedTreeNode = GetTreeNodeAtPoint(tn,
                        clientPos);
                    if (returnedTreeNode != null) {
                        return returnedTreeNode;
                    }
                }
                return null;
            }
        }
        
        private void RestartInitialTimer()
        {
            // Restarts only a running timer, so movement never re-arms a tooltip that was already
            // shown or cancelled.
            if (this.m_initialTimer.Enabled) {
                this.m_initialTimer.Enabled = false;
                this.m_initialTimer.Interval = this.InitialDelay;
                this.m_initialTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Gives a readable label for a target; null gives "&lt;null&gt;".
        /// </summary>
        private string GetControlString(object obj)
        {
            if (obj == null) {
                return "<null>";
            } else if (obj is Control) {
                Control ctrl = obj as Control;
                return ctrl.GetType().Name + " (" + ctrl.Name + ")";
            } else if (obj is ToolStripItem) {
                ToolStripItem tsi = obj as ToolStripItem;
                return tsi.GetType().Name + " (" + tsi.Name + ")";
            } else if (obj is TreeNode) {
                TreeNode tn = obj as TreeNode;
                return tn.GetType().Name + " (" + tn.Name + ")";
            } else {
                return obj.GetType().Name;
            }
        }

        #endregion // Helper Functions
    }
}
