using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing.Design;

namespace LorbeVia
{
  /// <summary>
  /// AOIControl is used for camera AOI configuration.
  /// </summary>
  public class AOIControl : Control
  {
    /// <summary>
    /// Possible operations when moving the mouse
    /// </summary>
    private enum MouseOperation
    {
      None = 0,
      AOI_Move,
      AOI_Size_NW,
      AOI_Size_NE,
      AOI_Size_SW,
      AOI_Size_SE,
      AOI_Size_N,
      AOI_Size_S,
      AOI_Size_W,
      AOI_Size_E,
      MaxMouseOperation
    }

    #region Members
    /// <summary>
    /// Lower bound for both AOI width and height in camera pixels, enforced by the AOI setter and
    /// by mouse sizing.
    /// </summary>
    private readonly Size MIN_AOI_SIZE = new Size(4, 4);  // Specifies minimum AOI Size
    /// <summary>
    /// Half-width of the pick zone in client pixels; IsNear accepts positions within plus or minus
    /// 3, a band 7 pixels wide.
    /// </summary>
    private const int CURSOR_SNAP = 3;                    // Snap distance when trying to select sizing grabbers
    private System.ComponentModel.IContainer components = null;
    #endregion

    #region Handlers & Delegates
    //
    // AOIChanging - delegate and event
    // 
    // The AOIChanging event type.
    public delegate void AOIChangingHandler(Rectangle newAOI);
    /// <summary>
    /// The AOIChanging event is fired when an AOI changing takes place. It indicates an
    /// new AOI candidate which is not yet applied since it is currently created. Changing
    /// occurs for example, if the mouse moves an AOI border.
    /// </summary>
    [Category("Property Changed")]
    public event AOIChangingHandler AOIChanging;

    //
    // AOIChanged - delegate and event
    // 
    // The AOIChanged event type.
    public delegate void AOIChangedHandler(Rectangle newAOI);
    /// <summary>
    /// The AOIChanged event is fired when an AOI has changed.
    /// </summary>
    [Category("Property Changed")]
    public event AOIChangedHandler AOIChanged;
    #endregion

    #region .NET Specifc
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // AOIControl
      // 
      this.MinimumSize = new System.Drawing.Size(40, 30);
      this.Size = new System.Drawing.Size(160, 120);
      this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
      this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseDoubleClick);
      this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
      this.Resize += new System.EventHandler(this.OnResize);
      this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
      this.ResumeLayout(false);

    }
    #endregion

    #region Members

    /// <summary>
    /// None means no drag is active; while it is None, the AOI setter raises AOIChanged directly
    /// instead of leaving it to mouse up.
    /// </summary>
    private MouseOperation m_eMouseOperation;       // The last mouse operation

    private Size m_imageSize;            // Size of camera image
    private Rectangle m_recAOI;          // The selected area in camera coordinates
    /// <summary>
    /// Empty means the next left double click maximizes; otherwise it holds the rectangle a double
    /// click restores.
    /// </summary>
    private Rectangle m_recAOILast;      // The previous selected area in camera coordinates
    /// <summary>
    /// Computed in OnPaint, so all client/camera conversions use the layout of the most recent
    /// paint.
    /// </summary>
    private Rectangle m_recImageClient;  // The AOIControl client area of entire image dimensions
    /// <summary>
    /// Also refreshed only in OnPaint; the hit tests for grabbers and moving depend on it.
    /// </summary>
    private Rectangle m_recClientAOI;    // The selcted area in AOIControl client coordinates

    private Color m_aoiBackColor;  // The AOI background color
    private Color m_aoiForeColor;  // The AOI color
    private Color m_aoiBorderColor; // The AOI border color

    private bool m_bSizingEnabled;                  // If enabled via halderle or Grabbers
    private bool m_bMovingEnabled;                  // If enabled via mouse
    private AOISizingMode m_sizingMode = AOISizingMode.GrowAndShrink; // Of type AOISizingMode specifies the sizing behaviour
    /// <summary>
    /// Upper bound for AOI width and height: the image size in GrowAndShrink, the AOI size at the
    /// moment of switching in ShrinkOnly.
    /// </summary>
    private Size m_sizingAOILimits;                 // AOI size dependent of SizingMode

    /// <summary>
    /// Kept in camera units so a drag keeps the grabbed point of the AOI under the pointer.
    /// </summary>
    private Size m_mouseAOIOffs;                    // The transformed offset of mouse click in AOI (camera) coordinates
    /// <summary>
    /// X and Y are step sizes for position, Width and Height for size; each is kept at 1 or more by
    /// the Increment setter.
    /// </summary>
    private Rectangle m_increment;                  // Forces the alignment of AOI, width and height to be divisable by increment values

    bool m_bControlPressed = false;  // True when Control key is currently pressed

    // AOIControl grid/background visualation
    private Bitmap m_aoiBgBrushBitmap; // Bitmap of AOIControl background pattern

    /// <summary>
    /// While set, OnBuddyValueChanged ignores buddy events, so values written by this control are
    /// not fed back into the AOI setter.
    /// </summary>
    private bool m_updateBuddies;          // True while the buddy controls are being synchronized
    private NumericUpDown m_udcXPos;       // Buddy control for the AOI X position
    private NumericUpDown m_udcYPos;       // Buddy control for the AOI Y position
    private NumericUpDown m_udcWidth;      // Buddy control for the AOI width
    private NumericUpDown m_udcHeight;     // Buddy control for the AOI height
    #endregion

    #region Construction
    public AOIControl()
    {
      //
      // temporary values
      //
      m_eMouseOperation = MouseOperation.None;
      m_imageSize = new Size(640, 480);
      m_bSizingEnabled = true;
      m_bMovingEnabled = true;
      m_sizingMode = AOISizingMode.GrowAndShrink;
      m_recAOI = new Rectangle(new Point(0, 0), m_imageSize);
      m_recAOILast = Rectangle.Empty;
      m_bControlPressed = false;
      m_increment = new Rectangle(1, 1, 1, 1);
      m_udcXPos = null;
      m_udcYPos = null;
      m_udcWidth = null;
      m_udcHeight = null;

      //
      // default values
      //
      m_aoiBackColor = Color.FromArgb(255, 224, 224, 224);
      m_aoiForeColor = Color.FromArgb(192, 255, 255, 255);
      m_aoiBorderColor = Color.FromArgb(255, 64, 64, 64);
      // Goes through the property so any width/height buddy maximums follow; no buddies exist yet
      // at this point.
      SizingAOILimits = m_imageSize;

      // create back brush image
      CreateBackBrushImage();

      // required by ms .NET
      InitializeComponent();

      // Set optimized double buffer to reduce flickering
      this.DoubleBuffered = true;
      // Don't draw the background, rather do it manually
      SetStyle(ControlStyles.UserPaint, true);
      // All painting happens in OnPaint, so no separate background erase can flicker under the
      // texture.
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.DoubleBuffer, true);
    }
    #endregion Construction

    #region Properties
    /// <summary>
    /// Selects the camera dimension in pixel. The selected AOI will be
    /// checked against the new size. In case of violation, it will be modified.
    /// </summary>
    public Size ImageSize
    {
      get
      {
        return (m_imageSize);
      }
      set
      {
        // The AOI is corrected against the new size below; if the corrected rectangle still fails
        // the checks in the AOI setter, the old AOI stays.
        m_imageSize = value;

        // check if AOI is in range of new image size
        Rectangle rect = m_recAOI;

        if (rect.Right > m_imageSize.Width)
        {
          // Keeps the left edge and cuts the width so the right edge lands on the image border.
          rect.Width = m_imageSize.Width - m_recAOI.Left;
        }

        if (rect.Bottom > m_imageSize.Height)
        {
          rect.Height = m_imageSize.Height - m_recAOI.Top;
        }

        // adjust min AOI size
        if (rect.Width < MIN_AOI_SIZE.Width)
        {
          // Keeps the right edge and grows leftward to the minimum. Example: image width 602, AOI
          // left 600 gives width 2, so X becomes 598 and width 4.
          rect.X = rect.Right - MIN_AOI_SIZE.Width;
          rect.Width = MIN_AOI_SIZE.Width;
        }

        if (rect.Height < MIN_AOI_SIZE.Height)
        {
          rect.Y = rect.Bottom - MIN_AOI_SIZE.Height;
          rect.Height = MIN_AOI_SIZE.Height;
        }

        // limit buddy controls
        m_updateBuddies = true;

        // adjust sizing properties
        if (m_sizingMode == AOISizingMode.GrowAndShrink)
          SizingAOILimits = m_imageSize;

        if (m_udcXPos != null)
        {
          m_udcXPos.Minimum = 0;
          // Value is lowered before Maximum, keeping it inside the range during the change; the
          // resulting ValueChanged events are ignored while m_updateBuddies is set.
          m_udcXPos.Value = Math.Min(m_udcXPos.Value, m_imageSize.Width);
          m_udcXPos.Maximum = m_imageSize.Width;
        }

        if (m_udcYPos != null)
        {
          m_udcYPos.Minimum = 0;
          m_udcYPos.Value = Math.Min(m_udcYPos.Value, m_imageSize.Height);
          m_udcYPos.Maximum = m_imageSize.Height;
        }

        if (m_udcWidth != null)
        {
          m_udcWidth.Minimum = 0;
          m_udcWidth.Value = Math.Min(m_udcWidth.Value, m_imageSize.Width);
          m_udcWidth.Maximum = m_imageSize.Width;
        }

        if (m_udcHeight != null)
        {
          m_udcHeight.Minimum = 0;
          m_udcHeight.Value = Math.Min(m_udcHeight.Value, m_imageSize.Height);
          m_udcHeight.Maximum = m_imageSize.Height;
        }

        // release buddy controls        
        m_updateBuddies = false;

        // and apply new AOI
        this.AOI = rect;

        this.Invalidate();
      }
    }

    /// <summary>
    /// Gets/sets the selected AOI in camera coordinates
    /// </summary>
    public Rectangle AOI
    {
      get
      {
        return (m_recAOI);
      }
      set
      {
        // Each component is snapped down to its increment before validation. Example: increment X
        // 4 and left 13 gives left 12.
        int nLeft = GetBoundedValue(value.Left, m_increment.X);
        int nTop = GetBoundedValue(value.Top, m_increment.Y);
        int nWidth = GetBoundedValue(value.Width, m_increment.Width);
        int nHeight = GetBoundedValue(value.Height, m_increment.Height);

        value = new Rectangle(nLeft, nTop, nWidth, nHeight);

        // only perform AOI update whe necessary and within allowed range
        if (!m_recAOI.Equals(value) &&
             (value.Left >= 0) &&
             (value.Top >= 0) &&
             (value.Right <= m_imageSize.Width) &&
             (value.Bottom <= m_imageSize.Height) &&
             (value.Width <= m_sizingAOILimits.Width) &&
             (value.Height <= m_sizingAOILimits.Height) &&
             (value.Width >= MIN_AOI_SIZE.Width) &&
             (value.Height >= MIN_AOI_SIZE.Height))
        {
          // Buddies are only written for components that actually changed, and their events are
          // ignored meanwhile.
          m_updateBuddies = true;
          if ((m_udcXPos != null) && (m_recAOI.Left != value.Left))
          {
            m_udcXPos.Value = value.Left;
          }
          if ((m_udcYPos != null) && (m_recAOI.Top != value.Top))
          {
            m_udcYPos.Value = value.Top;
          }
          if ((m_udcWidth != null) && (m_recAOI.Width != value.Width))
          {
            m_udcWidth.Value = value.Width;
          }
          if ((m_udcHeight != null) && (m_recAOI.Height != value.Height))
          {
            m_udcHeight.Value = value.Height;
          }

          m_updateBuddies = false;

          m_recAOI = value;

          // disable AOI toggling via mouse
          m_recAOILast = Rectangle.Empty;

          // Inform about AOIChanged event
          if (m_eMouseOperation == MouseOperation.None)
          {
            if (AOIChanged != null)
            {
              AOIChanged(m_recAOI);
            }
          }

          Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets/sets the AOIControl background color
    /// </summary>
    public Color AOIBackColor
    {
      get
      {
        return (m_aoiBackColor);
      }
      set
      {
        m_aoiBackColor = value;

        // create back brush image
        CreateBackBrushImage();
      }
    }

    /// <summary>
    /// Gets/sets the AOI forecolor. Transparency is supported.
    /// </summary>
    public Color AOIForeColor
    {
      get
      {
        return (m_aoiForeColor);
      }
      set
      {
        m_aoiForeColor = value;
      }
    }

    /// <summary>
    /// Gets/sets the AOI border color
    /// </summary>
    public Color AOIBorderColor
    {
      get
      {
        return (m_aoiBorderColor);
      }
      set
      {
        m_aoiBorderColor = value;
      }
    }

    /// <summary>
    /// Enable the rezising of AOI. Default is true.
    /// </summary>
    public bool SizingEnabled
    {
      get
      {
        return (m_bSizingEnabled);
      }
      set
      {
        m_bSizingEnabled = value;

        //switch buddy controls off
        if (m_udcWidth != null)
        {
          // A buddy is enabled only while both the control and sizing are enabled.
          m_udcWidth.Enabled = this.Enabled && m_bSizingEnabled;
        }
        if (m_udcHeight != null)
        {
          m_udcHeight.Enabled = this.Enabled && m_bSizingEnabled;
        }
      }
    }

    /// <summary>
    /// Enable the moving of AOI. Default is true.
    /// </summary>
    public bool MovingEnabled
    {
      get
      {
        return (m_bMovingEnabled);
      }
      set
      {
        m_bMovingEnabled = value;

        //switch buddy controls off
        if (m_udcXPos != null)
        {
          m_udcXPos.Enabled = this.Enabled && m_bMovingEnabled;
        }
        if (m_udcYPos != null)
        {
          m_udcYPos.Enabled = this.Enabled && m_bMovingEnabled;
        }
      }
    }

    /// <summary>
    /// Sizing mode that defines the AOI sizing behaviour. This member 
    /// is of type AOISizingMode
    /// </summary>
    public AOISizingMode SizingMode
    {
      get
      {
        return (m_sizingMode);
      }
      set
      {
        m_sizingMode = value;

        switch (m_sizingMode)
        {
          case AOISizingMode.GrowAndShrink:
            SizingAOILimits = m_imageSize;
            break;

          case AOISizingMode.ShrinkOnly:
            // From now on the AOI can shrink but not grow past its current size.
            SizingAOILimits = m_recAOI.Size;
            break;

          default:
            // Thrown after the field has been assigned, so the unknown value stays stored.
            throw new ArgumentException("Unknown value '" + m_sizingMode.ToString() + "'!", "value");
        } // switch
      }
    }

    /// <summary>
    /// Sets the X, Y, Width, and Height increment values for x-y positioning.
    /// The X and Y value defines the step size for positioning of AOI in camera
    /// coordinates. The Width and Height value defines the step size for sizing of
    /// AOI in camera coordinatesr.
    /// </summary>
    public Rectangle Increment
    {
      get
      {
        return (m_increment);
      }
      set
      {
        m_increment = value;
        // Every increment is kept at 1 or more; GetBoundedValue divides by it.
        if (m_increment.X < 1)
        {
          m_increment.X = 1;
        }
        if (m_increment.Y < 1)
        {
          m_increment.Y = 1;
        }
        if (m_increment.Width < 1)
        {
          m_increment.Width = 1;
        }
        if (m_increment.Height < 1)
        {
          m_increment.Height = 1;
        }

        UpdateIncrement();
      }
    }
    /// <summary>
    /// Gets/Sets the disabled behaviour of control.
    /// </summary>
    public new bool Enabled
    {
      get
      {
        return (base.Enabled);
      }
      set
      {
        base.Enabled = value;

        //switch buddy controls off
        if (m_udcXPos != null)
        {
          // Position buddies follow moving, size buddies follow sizing, both only while the
          // control itself is enabled.
          m_udcXPos.Enabled = value && m_bMovingEnabled;
        }
        if (m_udcYPos != null)
        {
          m_udcYPos.Enabled = value && m_bMovingEnabled;
        }
        if (m_udcWidth != null)
        {
          m_udcWidth.Enabled = value && m_bSizingEnabled;
        }
        if (m_udcHeight != null)
        {
          m_udcHeight.Enabled = value && m_bSizingEnabled;
        }
      }
    }
    #endregion Properties

    #region Methods

    /// <summary>
    /// Attaches up to four numeric up/down controls to the AOI control. Pass null for
    /// numeric up/down control you are not interested in using.
    /// </summary>
    /// <param name="udcXPos">A NumericUpDown control used to set/get the AOI's X position.</param>
    /// <param name="udcYPos">A NumericUpDown control used to set/get the AOI's Y position.</param>
    /// <param name="udcWidth">A NumericUpDown control used to set/get the AOI's width.</param>
    /// <param name="udcHeight">A NumericUpDown control used to set/get the AOI's height.</param>
    public void AttachBuddies(NumericUpDown udcXPos, NumericUpDown udcYPos, NumericUpDown udcWidth, NumericUpDown udcHeight)
    {
      // Store the NumericUpDown controls.
      m_udcXPos = udcXPos;
      m_udcYPos = udcYPos;
      m_udcWidth = udcWidth;
      m_udcHeight = udcHeight;

      if (m_udcXPos != null)
      {
        m_udcXPos.Minimum = 0;
        // Maximum is set before Value because a NumericUpDown rejects a Value outside its range.
        m_udcXPos.Maximum = m_imageSize.Width;
        m_udcXPos.Value = m_recAOI.Left;
        // The handler is attached after the initial Value, so that assignment does not feed back
        // into the AOI.
        m_udcXPos.ValueChanged += new EventHandler(this.OnBuddyValueChanged);
        m_udcXPos.Enabled = this.Enabled && this.m_bMovingEnabled;
      }
      if (m_udcYPos != null)
      {
        m_udcYPos.Minimum = 0;
        m_udcYPos.Maximum = m_imageSize.Height;
        m_udcYPos.Value = m_recAOI.Top;
        m_udcYPos.ValueChanged += new EventHandler(this.OnBuddyValueChanged);
        m_udcYPos.Enabled = this.Enabled && this.m_bMovingEnabled;
      }
      if (m_udcWidth != null)
      {
        m_udcWidth.Minimum = 0;
        // Width and height buddies are bounded by the sizing limits, not the image size.
        m_udcWidth.Maximum = m_sizingAOILimits.Width;
        m_udcWidth.Value = m_recAOI.Width;
        m_udcWidth.ValueChanged += new EventHandler(this.OnBuddyValueChanged);
        m_udcWidth.Enabled = this.Enabled && this.m_bSizingEnabled;
      }
      if (m_udcHeight != null)
      {
        m_udcHeight.Minimum = 0;
        m_udcHeight.Maximum = m_sizingAOILimits.Height;
        m_udcHeight.Value = m_recAOI.Height;
        m_udcHeight.ValueChanged += new EventHandler(this.OnBuddyValueChanged);
        m_udcHeight.Enabled = this.Enabled && this.m_bSizingEnabled;
      }

      // Gives each buddy the same step size the AOI setter snaps to.
      UpdateIncrement();
    }

    /// <summary>
    /// Adds the transparent extended window style
    /// </summary>
    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams createParams = base.CreateParams;
        createParams.ExStyle = createParams.ExStyle | 0x20; //WS_EX_TRANSPARENT
        return createParams;
      }
    }

    /// <summary>
    /// Implementation of Paint event
    /// </summary>
    protected override void OnPaint(PaintEventArgs pe)
    {
      // Brushes are created per paint and disposed at the end of it.
      TextureBrush backTexBrush = new TextureBrush(m_aoiBgBrushBitmap);
      backTexBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
      SolidBrush foreSolidBrush = new SolidBrush(AOIForeColor);
      SolidBrush borderSolidBrush = new SolidBrush(AOIBorderColor);
      base.OnPaint(pe);

      // calc image client area
      m_recImageClient = GetImageClientRect();

      // draw background image
      pe.Graphics.FillRectangle(backTexBrush, m_recImageClient);
      ControlPaint.DrawBorder3D(pe.Graphics, m_recImageClient, Border3DStyle.Sunken);

      // calc client AOI rectangle
      m_recClientAOI = CameraToClient(m_recAOI);

      // draw sizing grabbers
      ControlPaint.DrawBorder3D(pe.Graphics, m_recClientAOI, Border3DStyle.Raised);

      // draw AOI
      Rectangle rc = m_recClientAOI;
      // Shrinks by one pixel so the fill leaves the raised 3D border drawn above it visible.
      rc.Inflate(-1, -1);
      pe.Graphics.FillRectangle(foreSolidBrush, rc);

      borderSolidBrush.Dispose();
      foreSolidBrush.Dispose();
      backTexBrush.Dispose();
    }

    /// <summary>
    /// Handles resizing of the control
    /// </summary>
    private void OnResize(object sender, EventArgs e)
    {
      // invalidate whole screen
      Invalidate();
    }

    /// <summary>
    /// Implementation of mouse down event
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">The event arguments</param>
    private void OnMouseDown(object sender, MouseEventArgs e)
    {
      // check for left button
      if (e.Button == MouseButtons.Left)
      {
        // determine kind of mouse operation
        if (m_bSizingEnabled && IsNearEdgeNW(e.Location))
        {
          // Corners are tested before edges because a corner zone also lies inside the bands of
          // its two edges.
          m_eMouseOperation = MouseOperation.AOI_Size_NW;
        }
        else if (m_bSizingEnabled && IsNearEdgeNE(e.Location))
        {
          m_eMouseOperation = MouseOperation.AOI_Size_NE;
        }
        else if (m_bSizingEnabled && IsNearEdgeSE(e.Location))
        {
          m_eMouseOperation = MouseOperation.AOI_Size_SE;
        }
        else if (m_bSizingEnabled && IsNearEdgeSW(e.Location))
        {
          m_eMouseOperation = MouseOperation.AOI_Size_SW;
        }
        else // check for border sizing operation
        {
          // Edges are tested before the interior because their bands overlap the AOI; otherwise
          // the move would win near the border.
          if (m_bSizingEnabled && IsNearEdgeN(e.Location))
          {
            m_eMouseOperation = MouseOperation.AOI_Size_N;
          }
          else if (m_bSizingEnabled && IsNearEdgeE(e.Location))
          {
            m_eMouseOperation = MouseOperation.AOI_Size_E;
          }
          else if (m_bSizingEnabled && IsNearEdgeS(e.Location))
          {
            m_eMouseOperation = MouseOperation.AOI_Size_S;
          }
          else if (m_bSizingEnabled && IsNearEdgeW(e.Location))
          {
            m_eMouseOperation = MouseOperation.AOI_Size_W;
          }
          else if (m_bMovingEnabled && IsInAOI(e.Location))
          {
            // move AOI
            m_eMouseOperation = MouseOperation.AOI_Move;
          }
          else // no operation
          {
            m_eMouseOperation = MouseOperation.None;
          }
        }

        // calc mouse operation offset
        CalcMouseAOIOffset(e.Location);

        // set graff to capture mouse
        if (m_eMouseOperation != MouseOperation.None)
        {
          // Capture keeps move and up events arriving when the pointer leaves the control during a
          // drag.
          Capture = true;
        }
      }
    }

    /// <summary>
    /// Implementation of MouseMove event
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">The event arguments</param>
    private void OnMouseMove(object sender, MouseEventArgs e)
    {
      // check for mouse operation
      if (m_eMouseOperation == MouseOperation.None)
      {
        // update cursor
        if (m_bSizingEnabled && (IsNearEdgeNW(e.Location) || IsNearEdgeSE(e.Location)))
        {
          // The cursor uses the same test order as OnMouseDown, so it shows the operation a press
          // would start.
          Cursor = Cursors.SizeNWSE;
        }
        else if (m_bSizingEnabled && (IsNearEdgeNE(e.Location) || IsNearEdgeSW(e.Location)))
        {
          Cursor = Cursors.SizeNESW;
        }
        else if (m_bSizingEnabled && (IsNearEdgeN(e.Location) || IsNearEdgeS(e.Location)))
        {
          Cursor = Cursors.SizeNS;
        }
        else if (m_bSizingEnabled && (IsNearEdgeW(e.Location) || IsNearEdgeE(e.Location)))
        {
          Cursor = Cursors.SizeWE;
        }
        else if (m_bMovingEnabled && IsInAOI(e.Location))
        {
          Cursor = Cursors.Hand;
        }
        else
        {
          Cursor = Cursors.Default;
        }
      }
      else // perform mouse operations
      {
        // calc mouse position in camera coordinates
        Point ptPos = ClientToCamera(e.Location);

        switch (m_eMouseOperation)
        {
          case MouseOperation.AOI_Move:
            {
              // Subtracting the grab offset keeps the grabbed point under the pointer.
              Point ptNewPos = Point.Subtract(ptPos, m_mouseAOIOffs);
              Rectangle recNew = m_recAOI;
              recNew.Location = ptNewPos;

              // check pos left
              if (recNew.Left < 0)
              {
                // Each clamp shifts the whole rectangle back inside the image, so a move never
                // changes the size.
                recNew.Offset(-recNew.Left, 0);
              }
              // check pos top
              if (recNew.Top < 0)
              {
                recNew.Offset(0, -recNew.Top);
              }
              // check pos right
              if (recNew.Right > m_imageSize.Width)
              {
                recNew.Offset(m_imageSize.Width - recNew.Right, 0);
              }
              // check pos bottom
              if (recNew.Bottom > m_imageSize.Height)
              {
                recNew.Offset(0, m_imageSize.Height - recNew.Bottom);
              }

              // move AOI
              this.AOI = recNew;
              break;
            }

          // size AOI
          default:
            {
              // Edges start from the current AOI; only the edges of the active grabber are moved.
              int ofsTop = m_recAOI.Top;
              int ofsBottom = m_recAOI.Bottom;
              int ofsLeft = m_recAOI.Left;
              int ofsRight = m_recAOI.Right;

              //
              // AOI height
              //
              if ((m_eMouseOperation == MouseOperation.AOI_Size_N) ||
                   (m_eMouseOperation == MouseOperation.AOI_Size_NW) ||
                   (m_eMouseOperation == MouseOperation.AOI_Size_NE))
              {
                // new top
                int delta = GetBoundedValue(ptPos.Y, m_increment.Y) - m_recAOI.Top;
                ofsTop += delta;
                // With m_bControlPressed the opposite edge moves the same distance the other way,
                // so sizing is symmetric about the center.
                if (this.m_bControlPressed)
                {
                  ofsBottom -= delta;
                }
              }
              if ((m_eMouseOperation == MouseOperation.AOI_Size_S) ||
                   (m_eMouseOperation == MouseOperation.AOI_Size_SW) ||
                   (m_eMouseOperation == MouseOperation.AOI_Size_SE))
              {
                // new bottom - rounding
                int delta = GetBoundedValue(ptPos.Y, m_increment.Y) - m_recAOI.Bottom;
                ofsBottom += delta;
                if (this.m_bControlPressed)
                {
                  ofsTop -= delta;
                }
              }

              //
              // AOI width
              //
              if ((m_eMouseOperation == MouseOperation.AOI_Size_W) ||
                   (m_eMouseOperation == MouseOperation.AOI_Size_NW) ||
                   (m_eMouseOperation == MouseOperation.AOI_Size_SW))
              {
                // new left
                int delta = GetBoundedValue(ptPos.X, m_increment.X) - m_recAOI.Left;
                ofsLeft += delta;
                if (this.m_bControlPressed)
                {
                  ofsRight -= delta;
                }
              }
              if ((m_eMouseOperation == MouseOperation.AOI_Size_E) ||
                   (m_eMouseOperation == MouseOperation.AOI_Size_NE) ||
                   (m_eMouseOperation == MouseOperation.AOI_Size_SE))
              {
                // new right
                int delta = GetBoundedValue(ptPos.X, m_increment.X) - m_recAOI.Right;
                ofsRight += delta;
                if (this.m_bControlPressed)
                {
                  ofsLeft -= delta;
                }
              }
              // Symmetric clamping: an overshoot on one side is taken off the opposite side as
              // well, so the center stays put.
              if (this.m_bControlPressed)
              {
                if (ofsTop < 0)
                {
                  ofsBottom += ofsTop;
                  ofsTop = 0;
                }
                if (ofsBottom > m_imageSize.Height)
                {
                  ofsTop += ofsBottom - m_imageSize.Height;
                  ofsBottom = m_imageSize.Height;
                }
                if ((ofsBottom - ofsTop) > m_sizingAOILimits.Height)
                {
                  // The excess is split between both edges. Example: over 5 moves top down by 2
                  // and bottom up by 3.
                  int over = (ofsBottom - ofsTop) - m_sizingAOILimits.Height;
                  ofsTop += over / 2;
                  ofsBottom -= over - (over / 2);
                }
                if (ofsLeft < 0)
                {
                  ofsRight += ofsLeft;
                  ofsLeft = 0;
                }
                if (ofsRight > m_imageSize.Width)
                {
                  ofsLeft += ofsRight - m_imageSize.Width;
                  ofsRight = m_imageSize.Width;
                }
                if ((ofsRight - ofsLeft) > m_sizingAOILimits.Width)
                {
                  int over = (ofsRight - ofsLeft) - m_sizingAOILimits.Width;
                  ofsLeft += over / 2;
                  ofsRight -= over - (over / 2);
                }
              }
              else
              {
                // Without symmetry each edge is clamped on its own and the top/left edge stays as
                // anchor for the size limit.
                if (ofsTop < 0)
                {
                  ofsTop = 0;
                }
                if (ofsBottom >= m_imageSize.Height)
                {
                  ofsBottom = m_imageSize.Height;
                }
                if ((ofsBottom - ofsTop) >= m_sizingAOILimits.Height)
                {
                  ofsBottom = ofsTop + m_sizingAOILimits.Height;
                }

                if (ofsLeft < 0)
                {
                  ofsLeft = 0;
                }
                if (ofsRight >= m_imageSize.Width)
                {
                  ofsRight = m_imageSize.Width;
                }
                if ((ofsRight - ofsLeft) >= m_sizingAOILimits.Width)
                {
                  ofsRight = ofsLeft + m_sizingAOILimits.Width;
                }
              }
              // limit minimum height
              if (ofsBottom - ofsTop < MIN_AOI_SIZE.Height)
              {
                if (this.m_bControlPressed)
                {
                  int center = (ofsTop + ofsBottom) / 2;
                  ofsTop = center - MIN_AOI_SIZE.Height / 2;
                  ofsBottom = center + MIN_AOI_SIZE.Height / 2;
                }
                else
                {
                  ofsTop = ofsBottom - MIN_AOI_SIZE.Height;
                }
              }

              // limit minimum width
              if (ofsRight - ofsLeft < MIN_AOI_SIZE.Width)
              {
                if (this.m_bControlPressed)
                {
                  int center = (ofsLeft + ofsRight) / 2;
                  ofsLeft = center - MIN_AOI_SIZE.Width / 2;
                  ofsRight = center + MIN_AOI_SIZE.Width / 2;
                }
                else
                {
                  ofsLeft = ofsRight - MIN_AOI_SIZE.Width;
                }
              }

              // apply new size
              this.AOI = new Rectangle(ofsLeft, ofsTop, ofsRight - ofsLeft, ofsBottom - ofsTop);
            }
            break;
        }

        // Inform about AOIChanging event
        if (AOIChanging != null)
        {
          AOIChanging(m_recAOI);
        }
      }
    }

    /// <summary>
    /// Implementation of mouse up event
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">The event arguments</param>
    private void OnMouseUp(object sender, MouseEventArgs e)
    {
      // mouse operation finished
      if ((e.Button == MouseButtons.Left) &&
           (m_eMouseOperation != MouseOperation.None))
      {
        // release capture
        Capture = false;

        // no more mouse operations
        m_eMouseOperation = MouseOperation.None;

        // Inform about AOIChanged event
        if (AOIChanged != null)
        {
          AOIChanged(m_recAOI);
        }
      }
    }

    /// <summary>
    /// Implementation of mouse double click event
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">The event arguments</param>
    private void OnMouseDoubleClick(object sender, MouseEventArgs e)
    {
      // left double click disables/enables AOI
      if ((e.Button == MouseButtons.Left) && m_bSizingEnabled)
      {
        // Toggle to maximum
        if (m_recAOILast.IsEmpty)
        {
          // toggle to maximum AOI
          Rectangle rc = new Rectangle(m_recAOI.Left, m_recAOI.Top, m_sizingAOILimits.Width, m_sizingAOILimits.Height);

          // check pos left
          if (rc.X < 0)
          {
            rc.X = 0;
          }

          // check pos right
          if (rc.Right >= m_imageSize.Width)
          {
            rc.X -= rc.Right - m_imageSize.Width;
          }

          // check pos top
          if (rc.Y < 0)
          {
            rc.Y = 0;
          }

          // check pos bottom
          if (rc.Bottom >= m_imageSize.Height)
          {
            rc.Y -= rc.Bottom - m_imageSize.Height;
          }

          // toggle AOI
          Rectangle rcLast = AOI;
          AOI = rc;
          m_recAOILast = rcLast;
        }
        else // Toggle to previous rectangle
        {
          // toggle AOI
          AOI = m_recAOILast;

          // disable AOI for next toggle
          m_recAOILast = Rectangle.Empty;
        }
      }
    }

    /// <summary>
    /// Handles velue changed events for AOI dependend controls.
    /// </summary>
    private void OnBuddyValueChanged(object sender, System.EventArgs e)
    {
      // check if syncing or value did not change
      if (!this.m_updateBuddies && typeof(NumericUpDown).IsAssignableFrom(sender.GetType()))
      {
        NumericUpDown udc = (NumericUpDown)sender;
        // Decimal is truncated to int here; the AOI setter then snaps it to the increment.
        int nValue = (int)udc.Value;

        // X position of AOI
        if (udc == m_udcXPos)
        {
          this.AOI = new Rectangle(nValue,
                                    m_recAOI.Top,
                                    m_recAOI.Width,
                                    m_recAOI.Height);

          // When the setter snapped or rejected the value, the buddy is set back to the accepted
          // one. Example: increment 4 and typed 13 gives left 12, so the buddy shows 12. The event
          // this raises ends at once, because the AOI is unchanged.
          if (nValue != m_recAOI.Left)
          {
            udc.Value = m_recAOI.Left;
          }
        }
        // Y position of AOI
        else if (udc == m_udcYPos)
        {
          this.AOI = new Rectangle(m_recAOI.Left,
                                    nValue,
                                    m_recAOI.Width,
                                    m_recAOI.Height);

          if (nValue != m_recAOI.Top)
          {
            udc.Value = m_recAOI.Top;
          }
        }
        // Width of AOI
        else if (udc == m_udcWidth)
        {
          this.AOI = new Rectangle(m_recAOI.Left,
                                    m_recAOI.Top,
                                    nValue,
                                    m_recAOI.Height);

          if (nValue != m_recAOI.Width)
          {
            udc.Value = m_recAOI.Width;
          }
        }
        // Height of AOI
        else if (udc == m_udcHeight)
        {
          this.AOI = new Rectangle(m_recAOI.Left,
                                    m_recAOI.Top,
                                    m_recAOI.Width,
                                    nValue);

          if (nValue != m_recAOI.Height)
          {
            udc.Value = m_recAOI.Height;
          }
        }
      }
    }

    /// <summary>
    /// The client area of entire image dimensions with the correct aspect ratio
    /// </summary>
    /// <returns>Rectangle</returns>
    private Rectangle GetImageClientRect()
    {
      // Start with client area
      Rectangle rect = new Rectangle(new Point(0, 0), this.Bounds.Size);

      double dAspectClient = (double)rect.Width / (double)rect.Height;
      double dAspectImage = (double)m_imageSize.Width / (double)m_imageSize.Height;

      // Use the smaller of two image change factors
      if (dAspectClient < dAspectImage)
      {
        // The control is relatively taller than the image, so the height is reduced and the margin
        // goes above and below.
        int nOfs = (rect.Height - (int)(rect.Width / dAspectImage)) / 2;
        rect.Inflate(0, -nOfs);

        // shift rectangle apart from sizing grabbers
        if ((this.Anchor & AnchorStyles.Top) != 0 && (this.Anchor & AnchorStyles.Bottom) == 0)
        {
          rect.Offset(0, -nOfs);
        }
        else if ((this.Anchor & AnchorStyles.Top) == 0 && (this.Anchor & AnchorStyles.Bottom) != 0)
        {
          rect.Offset(0, nOfs);
        }
      }
      else
      {
        // Example: control 200x120 and image 640x480 give width 160 and offset 20, so X 20;
        // anchored left only, X becomes 0.
        int nOfs = (rect.Width - (int)(rect.Height * dAspectImage)) / 2;
        rect.Inflate(-nOfs, 0);
        if ((this.Anchor & AnchorStyles.Left) != 0 && (this.Anchor & AnchorStyles.Right) == 0)
        {
          rect.Offset(-nOfs, 0);
        }
        else if ((this.Anchor & AnchorStyles.Left) == 0 && (this.Anchor & AnchorStyles.Right) != 0)
        {
          rect.Offset(nOfs, 0);
        }
      }

      return (rect);
    }

    /// <summary>
    /// Calculates client position from given camera position
    /// </summary>
    /// <param name="ptPos">The position in camera coordinates</param>
    private Point CameraToClient(Point pos)
    {
      Point retVal = new Point();

      // Separate factors per axis; both agree up to rounding because the image rectangle keeps the
      // aspect ratio.
      double dFactor1 = (double)m_recImageClient.Width / (double)m_imageSize.Width;
      double dFactor2 = (double)m_recImageClient.Height / (double)m_imageSize.Height;
      // Truncation to int means a camera/client round trip can be off by up to one step of the
      // scale.
      retVal.X = m_recImageClient.Left + (int)(dFactor1 * pos.X);
      retVal.Y = m_recImageClient.Top + (int)(dFactor2 * pos.Y);

      return (retVal);
    }

    /// <summary>
    /// Calculates client position from given camera position
    /// </summary>
    /// <param name="size">The camera position</param>
    private Size CameraToClient(Size size)
    {
      Size retVal = new Size();

      double dFactor1 = (double)m_recImageClient.Width / (double)m_imageSize.Width;
      double dFactor2 = (double)m_recImageClient.Height / (double)m_imageSize.Height;

      retVal.Width = (int)(dFactor1 * size.Width);
      retVal.Height = (int)(dFactor2 * size.Height);

      return (retVal);
    }

    /// <summary>
    /// Calculates client rectangle from given camera rectangle
    /// </summary>
    /// <param name="rect">The rectangle in camera coordinates</param>
    private Rectangle CameraToClient(Rectangle rect)
    {
      Rectangle retVal = new Rectangle();

      retVal.Location = CameraToClient(rect.Location);
      retVal.Size = CameraToClient(rect.Size);

      return (retVal);
    }

    /// <summary>
    /// Calculates camera position from given client position
    /// </summary>
    /// <param name="ptPos">The position in client coordinates</param>
    private Point ClientToCamera(Point pos)
    {
      Point retVal = new Point();

      double dFactor1 = (double)m_imageSize.Width / (double)m_recImageClient.Width;
      double dFactor2 = (double)m_imageSize.Height / (double)m_recImageClient.Height;
      // Positions left or above the image area give negative camera values; the callers clamp
      // them.
      retVal.X = (int)(dFactor1 * (pos.X - m_recImageClient.Left));
      retVal.Y = (int)(dFactor2 * (pos.Y - m_recImageClient.Top));

      return (retVal);
    }

    /// <summary>
    /// Calculates camera positionfrom given client position
    /// </summary>
    /// <param name="size">The client position</param>
    private Size ClientToCamera(Size size)
    {
      Size retVal = new Size();

      double dFactor1 = (double)m_imageSize.Width / (double)m_recImageClient.Width;
      double dFactor2 = (double)m_imageSize.Height / (double)m_recImageClient.Height;

      retVal.Width = (int)(dFactor1 * size.Width);
      retVal.Height = (int)(dFactor2 * size.Height);

      return (retVal);
    }

    /// <summary>
    /// Calculates camera rectangle from given client rectangle
    /// </summary>
    /// <param name="rect">The rectangle in camera coordinates</param>
    private Rectangle ClientToCamera(Rectangle rect)
    {
      Rectangle retVal = new Rectangle();

      retVal.Location = ClientToCamera(rect.Location);
      retVal.Size = ClientToCamera(rect.Size);

      return (retVal);
    }

    /// <summary>
    /// Indicates whether a position is near a destination position
    /// </summary>
    /// <param name="nPos">The current position</param>
    /// <param name="nDestPos">The destination position</param>
    /// <returns>Boolean</returns>
    private bool IsNear(int nPos, int nDestPos)
    {
      // Inclusive on both ends. Example: edge at 50 accepts 47 through 53.
      return (((nDestPos - CURSOR_SNAP <= nPos) &&
              (nPos <= nDestPos + CURSOR_SNAP)));
    }

    /// <summary>
    /// Indicates whether mouse is near the left top edge sizing grabber
    /// </summary>
    /// <param name="pos">The current mouse position</param>
    /// <returns>Boolean</returns>
    private bool IsNearEdgeNW(Point pos)
    {
      return ((IsNear(pos.X, m_recClientAOI.Left) &&
              IsNear(pos.Y, m_recClientAOI.Top)));
    }

    /// <summary>
    /// Indicates whether mouse is near the right bottom edge sizing grabber
    /// </summary>
    /// <param name="pos">The current mouse position</param>
    /// <returns>Boolean</returns>
    private bool IsNearEdgeSE(Point pos)
    {
      return ((IsNear(pos.X, m_recClientAOI.Right) &&
              IsNear(pos.Y, m_recClientAOI.Bottom)));
    }

    /// <summary>
    /// Indicates whether mouse is near the right top edge sizing grabber
    /// </summary>
    /// <param name="pos">The current mouse position</param>
    /// <returns>Boolean</returns>
    private bool IsNearEdgeNE(Point pos)
    {
      return ((IsNear(pos.X, m_recClientAOI.Right) &&
              IsNear(pos.Y, m_recClientAOI.Top)));
    }

    /// <summary>
    /// Indicates whether mouse is near the left bottom edge sizing grabber
    /// </summary>
    /// <param name="pos">The current mouse position</param>
    /// <returns>Boolean</returns>
    private bool IsNearEdgeSW(Point pos)
    {
      return ((IsNear(pos.X, m_recClientAOI.Left) &&
              IsNear(pos.Y, m_recClientAOI.Bottom)));
    }

    /// <summary>
    /// Indicates whether mouse is near the North edge sizing grabber
    /// </summary>
    /// <param name="pos">The current mouse position</param>
    /// <returns>Boolean</returns>
    private bool IsNearEdgeN(Point pos)
    {
      // The pointer also has to lie within the AOI's horizontal span, so the band does not reach
      // past the corners.
      return IsNear(pos.Y, m_recClientAOI.Top) &&
              (m_recClientAOI.Left <= pos.X) &&
              (pos.X <= m_recClientAOI.Right);
    }

    /// <summary>
    /// Indicates whether mouse is near the South edge sizing grabber
    /// </summary>
    /// <param name="pos">The current mouse position</param>
    /// <returns>Boolean</returns>
    private bool IsNearEdgeS(Point pos)
    {
      return IsNear(pos.Y, m_recClientAOI.Bottom) &&
              (m_recClientAOI.Left <= pos.X) &&
              (pos.X <= m_recClientAOI.Right);
    }

    /// <summary>
    /// Indicates whether mouse is near the West edge sizing grabber
    /// </summary>
    /// <param name="pos">The current mouse position</param>
    /// <returns>Boolean</returns>
    private bool IsNearEdgeW(Point pos)
    {
      return IsNear(pos.X, m_recClientAOI.Left) &&
              m_recClientAOI.Top <= pos.Y &&
              pos.Y <= m_recClientAOI.Bottom;
    }

    /// <summary>
    /// Indicates whether mouse is near the East edge sizing grabber
    /// </summary>
    /// <param name="pos">The current mouse position</param>
    /// <returns>Boolean</returns>
    private bool IsNearEdgeE(Point pos)
    {
      return IsNear(pos.X, m_recClientAOI.Right) &&
              (m_recClientAOI.Top <= pos.Y) &&
              (pos.Y <= m_recClientAOI.Bottom);
    }

    /// <summary>
    /// Indicates whether mouse is inside the AOI
    /// </summary>
    /// <param name="pos">The current mouse position</param>
    /// <returns>Boolean</returns>
    private bool IsInAOI(Point pos)
    {
      return (m_recClientAOI.Contains(pos));
    }

    /// <summary>
    /// Calculates the mouse click position offset within the AOI.
    /// </summary>
    /// <param name="mousePos">The mouse position within the AOIControl client area</param>
    void CalcMouseAOIOffset(Point mousePos)
    {
      // Only a move needs the offset; sizing works from the absolute pointer position.
      if (m_eMouseOperation == MouseOperation.AOI_Move)
      {
        Point ptAOITopLeftClient = CameraToClient(m_recAOI.Location);
        m_mouseAOIOffs = new Size(mousePos.X - ptAOITopLeftClient.X,
                                   mousePos.Y - ptAOITopLeftClient.Y);
        // Converted to camera units so OnMouseMove can subtract it from the camera position.
        m_mouseAOIOffs = ClientToCamera(m_mouseAOIOffs);
      }
    }

    /// <summary>
    /// Creates the bitmap for AOIControl background.
    /// </summary>
    unsafe private void CreateBackBrushImage()
    {
      // dispose previous instance
      if (m_aoiBgBrushBitmap != null)
      {
        m_aoiBgBrushBitmap.Dispose();
      }

      // create back brush blend image
      Bitmap srcBmp = LorbeVia.Properties.Resources.SensorBrush;
      // Bitmap.Palette returns a copy, so the changed copy has to be assigned back.
      ColorPalette srcPalette = srcBmp.Palette;
      Bitmap dstBmp = new Bitmap(srcBmp.Width, srcBmp.Height, srcBmp.PixelFormat);
      ColorPalette dstPalette = dstBmp.Palette;

      // build color palette with AOIBackColor (workaround for missing PixelFormat8bppIndexed support)
      for (int j = 0; j < srcPalette.Entries.Length; j++)
      {
        // Only this palette entry takes the back color; all other entries are made fully opaque.
        if (j == 0x1E)
          dstPalette.Entries[j] = m_aoiBackColor;
        else
          dstPalette.Entries[j] = Color.FromArgb(255, srcPalette.Entries[j]);
      }
      dstBmp.Palette = dstPalette;

      // check source and destination row adresses
      BitmapData srcData = srcBmp.LockBits(new Rectangle(0, 0, srcBmp.Width, srcBmp.Height), ImageLockMode.ReadOnly, srcBmp.PixelFormat);
      // Both bitmaps are locked in their own pixel format, so the raw palette indices are copied
      // unchanged.
      BitmapData dstData = dstBmp.LockBits(new Rectangle(0, 0, dstBmp.Width, dstBmp.Height), ImageLockMode.WriteOnly, dstBmp.PixelFormat);
      byte* srcRowPtr = (byte*)srcData.Scan0.ToPointer();
      byte* dstRowPtr = (byte*)dstData.Scan0.ToPointer();

      // copy Bitmap indices into image
      for (int i = 0; i < srcBmp.Height; i++)
      {
        for (int j = 0; j < srcBmp.Width; j++)
        {
          // Rows are addressed through Stride because padding can make a row longer than its
          // width; one byte per pixel suits the 8-bit indexed format.
          dstRowPtr[i * dstData.Stride + j] = srcRowPtr[i * srcData.Stride + j];
        }
      }
      srcBmp.UnlockBits(srcData);
      dstBmp.UnlockBits(dstData);

      // save bitmap as background brush
      m_aoiBgBrushBitmap = dstBmp;
    }

    /// <summary>
    /// Updates the increment fields of all buddy controls, if any.
    /// </summary>
    private void UpdateIncrement()
    {
      if (m_udcXPos != null)
      {
        m_udcXPos.Increment = m_increment.X;
      }

      if (m_udcYPos != null)
      {
        m_udcYPos.Increment = m_increment.Y;
      }

      if (m_udcWidth != null)
      {
        m_udcWidth.Increment = m_increment.Width;
      }

      if (m_udcHeight != null)
      {
        m_udcHeight.Increment = m_increment.Height;
      }
    }

    /// <summary>
    /// Sets AOISizingLimits
    /// </summary>
    /// <value>
    /// The new AOISizingLimits
    /// </value>
    private Size SizingAOILimits
    {
      set
      {
        m_sizingAOILimits = value;
        // disable buddy sync by active control
        if (!m_updateBuddies)
        {
          // The maximums are only set while both width and height buddies are attached.
          if (m_udcWidth != null && m_udcHeight != null)
          {
            m_udcWidth.Maximum = m_sizingAOILimits.Width;
            m_udcHeight.Maximum = m_sizingAOILimits.Height;
          }
        }
      }
    }

    #endregion Methods

    #region Helper Functions

    /// <summary>
    /// Returns a value bounded by an increment.
    /// </summary>
    static int GetBoundedValue(int value, int increment)
    {
      // need no rounding ?
      if (increment == 1)
      {
        return (value);
      }

      // Truncates toward zero rather than rounding. Example: 13 with increment 4 gives 12, and -3
      // gives 0.
      return ((int)((double)value / (double)increment) * increment);
    }
    #endregion Helper Functions
  }
}
