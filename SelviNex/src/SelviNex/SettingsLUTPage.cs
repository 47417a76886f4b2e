/*
 * Shows and edits a camera's gamma and look-up table settings: a mode choice of off, gamma or LUT,
 * the LUT number, the gamma value, loading a LUT from a CSV file, and loading or saving the LUT in
 * camera flash. The constructor sizes the controls from the camera's feature limits, or from
 * placeholders when a feature is missing. It then reads the current camera state through
 * UpdateValuesFromCamera, and only afterwards attaches the value-change handlers that write back
 * to the camera. Mode clicks, grabbing-state changes and value refreshes all end in
 * UpdateControls, which recomputes which controls are enabled from the camera's features and the
 * checked mode.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using AlliedVisionTech.UniFoundationNet;
using AlliedVisionTech.UniControlNet;

using LorbeVia;
using SelviNex.Properties;

namespace SelviNex
{
  /// <summary>
  /// This class represents the LUT page in the <see cref="SettingsForm"/>.
  /// </summary>
  internal class SettingsLUTPage : CameraPageBase
  {
    #region Constructor

    /// <summary>
    /// Initializes an instance of the <see cref="SettingsLUTPage"/> class.
    /// </summary>
    /// <param name="camera">The <see cref="Camera"/> object.</param>
    internal SettingsLUTPage(Camera camera)
      : base(camera)
    {
      InitializeComponent();

      // A null camera makes both flags false, so every later branch treats the page as having
      // neither feature.
      bool hasLut   = (m_camera != null) && m_camera.UniCamera.HasLut;
      bool hasGamma = (m_camera != null) && m_camera.UniCamera.HasFeature(enUniFeature.GAMMA);

      if (hasLut)
      {
        // Initialize number field.
        m_udcLutNumber.Minimum = (decimal)(int)m_camera.UniCamera.GetFeatureMin(enUniFeature.LUT);
        // The feature limits pass through int before decimal, so the number field's range follows
        // the camera's LUT range.
        m_udcLutNumber.Maximum = (decimal)(int)m_camera.UniCamera.GetFeatureMax(enUniFeature.LUT);
      }
      else
      {
        // LUT not available: Initialize with reasonable values(s).
        m_udcLutNumber.Minimum = 0;
        // Placeholder range 0..1 with value 0 keeps the field valid; UpdateControls disables it
        // because hasLut is false.
        m_udcLutNumber.Maximum = 1;
        m_udcLutNumber.Value   = 0;
        m_lblLutInfo.Text      = "";
      }

      if (hasGamma)
      {
        // Initialize gamma slider
        m_udcTrbGamma.Minimum = (int)m_camera.UniCamera.GetFeatureMin(enUniFeature.GAMMA);
        // The slider range replaces the designer's 0..int.MaxValue with the camera's gamma range.
        m_udcTrbGamma.Maximum = (int)m_camera.UniCamera.GetFeatureMax(enUniFeature.GAMMA);
      }
      else
      {
        // Gamma not available: Initialize with reasonable values(s).
        m_udcTrbGamma.Minimum = 0;
        m_udcTrbGamma.Maximum = 1;
        m_udcTrbGamma.Value   = 0;
      }

      // Get current values from the camera and update controls.
      UpdateValuesFromCamera(UpdateValuesReason.Init);

      // Handlers are attached only after the initial read, so filling the controls with camera
      // values does not trigger these handlers and write the values straight back. A missing
      // feature gets no handler at all.
      if (hasLut)
      {
        // Hook-up event handler.
        m_udcLutNumber.ValueChanged += new EventHandler(OnLutNumberChanged);
      }
      if (hasGamma)
      {
        // Hook-up event handler.
        m_udcTrbGamma.ValueChanged += new UdcTrbControl.ValueChangedHandler(OnGammaChanged);
      }

      // Hook up tooltips
      m_toolTipProvider.SetToolTip(m_btnLutLoadFromCsv, "Load LUT from CSV file.");
      // Tooltips are set on the flash buttons whether or not they end up enabled.
      m_toolTipProvider.SetToolTip(m_btnLutLoad,        "Load LUT from flash into camera RAM.");
      m_toolTipProvider.SetToolTip(m_btnLutSave,        "Save LUT from camera RAM into flash.");
    }

    #endregion // Constructor

    #region Private Event Handler

    /// <summary>
    /// Handles the mode button's Click event.
    /// </summary>
    private void OnModeButton_Click(object sender, EventArgs e)
    {
      // Availability is queried again on every click rather than cached from the constructor.
      bool hasLut   = (m_camera != null) && m_camera.UniCamera.HasLut;
      bool hasGamma = (m_camera != null) && m_camera.UniCamera.HasFeature(enUniFeature.GAMMA);

      // Update camera settings according to the mode.
      if (hasLut && m_rdbLut.Checked)
      {
        // Activate LUT.
        if (hasGamma)
        {
          // Gamma is switched off before the LUT is activated, so only one of the two stays on.
          m_camera.UniCamera.SetFeatureStatus(enUniFeature.GAMMA, enUniFeatureState.UF_FTR_STATE_OFF);
          // The slider is re-read after the status change so it shows the value the camera now
          // reports.
          m_udcTrbGamma.Value = (int)m_camera.UniCamera.GetFeatureValue(enUniFeature.GAMMA);
        }
        // The LUT position is written before activation, so the LUT chosen in the number field is
        // the one activated.
        m_camera.UniCamera.LutCurPos    = (uint)m_udcLutNumber.Value;
        m_camera.UniCamera.LutActivated = true;
      }
      else if (hasGamma && m_rdbGamma.Checked)
      {
        // Activate gamma.
        if (hasLut)
        {
          // The LUT is switched off before gamma is switched on.
          m_camera.UniCamera.SetFeatureStatus(enUniFeature.LUT, enUniFeatureState.UF_FTR_STATE_OFF);
        }
        m_camera.UniCamera.SetFeatureStatus(enUniFeature.GAMMA, enUniFeatureState.UF_FTR_STATE_ON);
        m_udcTrbGamma.Value = (int)m_camera.UniCamera.GetFeatureValue(enUniFeature.GAMMA);
      }
      else
      {
        // Deactivate both.
        if (hasGamma)
        {
          // This branch is also reached when the checked mode's feature is unavailable, so both
          // features end up off.
          m_camera.UniCamera.SetFeatureStatus(enUniFeature.GAMMA, enUniFeatureState.UF_FTR_STATE_OFF);
          m_udcTrbGamma.Value = (int)m_camera.UniCamera.GetFeatureValue(enUniFeature.GAMMA);
        }
        if (hasLut)
        {
          m_camera.UniCamera.SetFeatureStatus(enUniFeature.LUT, enUniFeatureState.UF_FTR_STATE_OFF);
        }
      }

      // The enabled state of the LUT and gamma controls depends on the newly checked mode.
      UpdateControls();
    }

    /// <summary>
    /// Handles the LUT number's ValueChanged event.
    /// </summary>
    private void OnLutNumberChanged(object sender, EventArgs e)
    {
      // The number field's Minimum and Maximum, set in the constructor, bound the value before the
      // cast to uint.
      m_camera.UniCamera.LutCurPos = (uint)m_udcLutNumber.Value;
    }

    /// <summary>
    /// Handles the gamma's ValueChanged event.
    /// </summary>
    private void OnGammaChanged(object sender, int value)
    {
      // The slider's current Value is sent to the camera; the handler's value argument is not
      // used.
      m_camera.UniCamera.SetFeatureValue(enUniFeature.GAMMA, (uint)m_udcTrbGamma.Value);
    }

    /// <summary>
    /// Handles the LUT's LoadFromCSV button's Click event.
    /// </summary>
    private void OnLutLoadFromCsv_Click(object sender, EventArgs e)
    {
      // Let use specify file and column.
      LutFileDialog dlg = LutFileDialog.CreateLoadLutFileDialog(m_camera.AdditionalSettings.LutFilename,
                                                                m_camera.AdditionalSettings.LutFileColumnIndex,
                                                                m_camera.UniCamera.LutMaxValue);
      // The dialog starts from the previously remembered file and column and is given the camera's
      // LutMaxValue.
      if (dlg.ShowDialog(this) == DialogResult.OK)
      {
        // The wait cursor is restored in the finally block whether the load succeeds or throws.
        this.Cursor = Cursors.WaitCursor;

        try
        {
          // Load LUT from CSV file.
          m_camera.UniCamera.LutLoadFromCSV(dlg.FileDlgFileName, (uint)m_udcLutNumber.Value, (uint)dlg.ColumnIndex);

          // Remember filename and column index for next time.
          m_camera.AdditionalSettings.LutFilename        = dlg.FileDlgFileName;
          // File name and column are remembered only when the load did not throw, because they
          // come after it in the try block.
          m_camera.AdditionalSettings.LutFileColumnIndex = dlg.ColumnIndex;
        }
        catch (UniControlException)
        {
          // Invalid values(s) in file
          string errMsg = String.Format("Unable to load LUT file from '{0}'.\nReason: File contains invalid value(s)", dlg.FileDlgFileName);
          // Only UniControlException is caught here; any other exception passes on after the
          // cursor is restored.
          MessageBox.Show(this, errMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
          this.Cursor = Cursors.Default;
        }
      }
    }

    #endregion // Private Event Handler

    #region Overrides

    /// <summary>
    /// Implements the reaction on a change of the grabbign state. 
    /// </summary>
    /// <param name="state">If <see cref="GrabbingState.Active"/> the camera is currently 
    /// streaming images, otherwise <see cref="GrabbingState.Off"/>.</param>
    protected override void OnGrabbingStateChangedEvent(GrabbingState state)
    {
      // Grabbing state decides whether the CSV, Load and Save buttons are enabled, so the controls
      // are recomputed after the base reacts.
      base.OnGrabbingStateChangedEvent(state);
      UpdateControls();
    }

    /// <summary>
    /// Gets the current values from the camera and updates the GUI controls accordingly.
    /// </summary>
    /// <param name="reason">Describes why <b>UpdateValuesFromCamera()</b> was called 
    /// (the first time while initializing or later by a timer event).</param>
    protected override void UpdateValuesFromCamera(UpdateValuesReason reason)
    {
      base.UpdateValuesFromCamera(reason);

      // Timer refreshes are skipped unless the camera is read-only; for Init and any other reason
      // the values are always read. For example, a timer tick on a writable camera leaves the page
      // unchanged.
      if ((reason != UpdateValuesReason.Timer) || m_camera.ReadOnly)
      {
        // Check availability and activation status.
        bool hasLut     = (m_camera != null) && m_camera.UniCamera.HasLut;
        bool hasGamma   = (m_camera != null) && m_camera.UniCamera.HasFeature(enUniFeature.GAMMA);
        bool isLutOn    = hasLut   && m_camera.UniCamera.LutActivated;
        // Any status other than OFF, such as auto or manual, counts as gamma on.
        bool isGammaOn  = hasGamma && (m_camera.UniCamera.GetFeatureStatus(enUniFeature.GAMMA) != enUniFeatureState.UF_FTR_STATE_OFF);

        // Get current values from camera.
        if (hasLut)
        {
          // Setting the number field while its handler is attached can raise ValueChanged, which
          // writes LutCurPos back to the camera.
          m_udcLutNumber.Value = (decimal)(int)m_camera.UniCamera.LutCurPos;

          // LUT value count -1 contains the bit count that's used by the source image.
          uint lutBitCount      = GetBitCount(m_camera.UniCamera.LutValueCount-1);
          // LUT max value determines the bit count of the LUT content (resulting
          // image bit depth).
          uint resultBitCount   = GetBitCount(m_camera.UniCamera.LutMaxValue);
          // Example: LutValueCount 4096 gives 4095, which is 12 bits; LutMaxValue 16383 is 14
          // bits, so the label reads "(12 bit -> 14 bit)".
          m_lblLutInfo.Text     = "(" + lutBitCount + " bit -> " + resultBitCount + " bit)";
        }
        if (hasGamma)
        {
          // Feature and/or activation state
          if (isGammaOn)
          {
            // If activation state is available, the slider should act like 
            // activation state: Off = slider's Minimum..Maximum.
            // Note: isGammaOn is true if state != off (meaning: auto or manual).
            m_udcTrbGamma.Value = (int)m_camera.UniCamera.GetFeatureValue(enUniFeature.GAMMA);
          }
        }

        // Select mode depending on camera settings.
        if (hasLut && hasGamma)
        {
          // When both features exist and both report on, gamma wins and the LUT button stays
          // unchecked.
          m_rdbOff.Checked    = !(isGammaOn || isLutOn);
          m_rdbGamma.Checked  =   isGammaOn;
          m_rdbLut.Checked    = !isGammaOn && isLutOn;
        }
        else if (hasLut)
        {
          // Only LUT available.
          m_rdbOff.Checked    = !isLutOn;
          // Exactly one of the buttons ends up checked in each of these four cases.
          m_rdbGamma.Checked  = false;
          m_rdbLut.Checked    =  isLutOn;
        }
        else if (hasGamma)
        {
          // Only gamma available.
          m_rdbOff.Checked    = !isGammaOn;
          m_rdbGamma.Checked  =  isGammaOn;
          m_rdbLut.Checked    = false;
        }
        else
        {
          // Neither LUT nor gamma available.
          m_rdbOff.Checked    = true;
          m_rdbGamma.Checked  = false;
          m_rdbLut.Checked    = false;
        }

        // Refreshing the enabled state follows the mode buttons just set, since several controls
        // depend on which one is checked.
        UpdateControls();
      }
    }

    /// <summary>
    /// Enables or disables the GUI controls according to the state of the camera.
    /// </summary>
    private void UpdateControls()
    {
      // Any exception while querying the camera is swallowed, leaving the enabled states set so
      // far unchanged.
      try
      {
        // Check availability and activation status.
        bool hasLut     = (m_camera != null) && m_camera.UniCamera.HasLut;
        bool hasGamma   = (m_camera != null) && m_camera.UniCamera.HasFeature(enUniFeature.GAMMA);

        // Enable controls.
        m_lblMode.Enabled    = hasLut || hasGamma;
        m_lblLut.Enabled     = hasLut;
        m_lblGamma.Enabled   = hasGamma;
        m_rdbOff.Enabled     = hasLut || hasGamma;
        m_rdbGamma.Enabled   = hasGamma;
        m_rdbLut.Enabled     = hasLut;

        // The LUT number is only editable when the camera offers more than one LUT to choose from.
        m_lblLutNumber.Enabled    = hasLut && m_rdbLut.Checked && (m_camera.UniCamera.LutCount > 1);
        m_udcLutNumber.Enabled    = m_lblLutNumber.Enabled;
        // CSV loading requires LUT mode and a camera that is not grabbing.
        m_btnLutLoadFromCsv.Enabled = hasLut && m_rdbLut.Checked && (m_camera.GrabbingState == GrabbingState.Off);
        bool canSaveLutToFlash    = false;
        bool canLoadLutFromFlash  = false;
        // Both flash capabilities default to false and are only queried when the camera reports
        // the LUT feature.
        if (m_camera.UniCamera.HasFeature(enUniFeature.LUT))
        {
           canSaveLutToFlash      = m_camera.UniCamera.HasFeatureStatus(enUniFeature.LUT, enUniFeatureState.enLoadLUT);
           canLoadLutFromFlash    = m_camera.UniCamera.HasFeatureStatus(enUniFeature.LUT, enUniFeatureState.enSaveLUT);
        }
        // Save and Load share the mode and grabbing conditions and differ only in their capability
        // flag.
        m_btnLutSave.Enabled      = hasLut && m_rdbLut.Checked && (m_camera.GrabbingState == GrabbingState.Off) && canSaveLutToFlash;
        m_btnLutLoad.Enabled      = hasLut && m_rdbLut.Checked && (m_camera.GrabbingState == GrabbingState.Off) && canLoadLutFromFlash;

        // The range count max - min + 1 must exceed 1; for example min 5 and max 5 give a count of
        // 1, which disables the slider.
        m_udcTrbGamma.Enabled       = hasGamma && m_rdbGamma.Checked 
          && ((m_camera.UniCamera.GetFeatureMax(enUniFeature.GAMMA) - m_camera.UniCamera.GetFeatureMin(enUniFeature.GAMMA) + 1u) > 1u);
      }
      catch(Exception)
      {}
    }

    /// <summary>
    /// Returns the number of required LSB's for the value passed to this function.
    /// </summary>
    /// <param name="maxValue">The maximum value to calculate the needs LSB's for.</param>
    /// <returns>The number of required LSB's</returns>
    private uint GetBitCount(uint maxValue)
    {
      // Scan bits starting with the MSB and remember first bit that is set. 
      uint count = 0;
      // Scanning from bit 31 down, the first set bit found is the highest one, so the loop can
      // stop there.
      for (int i = 31; i >= 0; i--)
      {
        // Example: maxValue 255 first matches at bit 7, giving a count of 8.
        if ((maxValue & (1 << i)) != 0)
        {
          // Because loop starts with MSB (bit 31), bit no needs to be incremented
          // by 1 to get actual bit count.
          count = (uint)(i+1);
          break;
        }
      }

      // A maxValue of 0 has no set bit and yields 0.
      return count;
    }

    #endregion // Overrides

    #region Member Variables

    /// <summary>
    /// Field initialisers run before the constructor body, so the provider already exists when the
    /// tooltips are set.
    /// </summary>
    private ToolTipProvider m_toolTipProvider = ToolTipProviderFactory.CreateToolTipProvider();

    #endregion // Member Variables

    /// <summary>
    /// SaveLUT Event Handler
    /// </summary>
    private void m_btnLutSave_Click(object sender, EventArgs e)
    {
      // Writing the enSaveLUT status to the LUT feature is the camera request to store the LUT in
      // flash; failures show a message instead of propagating.
      this.Cursor = Cursors.WaitCursor;
      try
      {
        // Save LUT data into camera flash memory
        m_camera.UniCamera.SetFeatureStatus(enUniFeature.LUT, enUniFeatureState.enSaveLUT);
      }
      catch (UniControlException)
      {
        // Save failed
        MessageBox.Show(this, "Unable to save LUT data in camera.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      finally
      {
        this.Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// LoadLUT Event Handler
    /// </summary>
    private void m_btnLutLoad_Click(object sender, EventArgs e)
    {
      // Writing the enLoadLUT status asks the camera to load the LUT from flash; only
      // UniControlException is turned into a message.
      this.Cursor = Cursors.WaitCursor;
      try
      {
        // Load LUT data from camera flash memory
        m_camera.UniCamera.SetFeatureStatus(enUniFeature.LUT, enUniFeatureState.enLoadLUT);
      }
      catch (UniControlException)
      {
        // Load failed
        MessageBox.Show(this, "Unable to load LUT data in camera.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      finally
      {
        this.Cursor = Cursors.Default;
      }
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Components belong to the designer container and are released only on an explicit dispose.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.m_lblLut = new System.Windows.Forms.Label();
      this.m_udcLutNumber = new LorbeVia.NumericUpDownEx();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.m_lblLutNumber = new System.Windows.Forms.Label();
      this.m_btnLutLoadFromCsv = new System.Windows.Forms.Button();
      this.m_btnLutSave = new System.Windows.Forms.Button();
      this.m_btnLutLoad = new System.Windows.Forms.Button();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
      this.m_rdbOff = new System.Windows.Forms.RadioButton();
      this.m_rdbGamma = new System.Windows.Forms.RadioButton();
      this.m_rdbLut = new System.Windows.Forms.RadioButton();
      this.m_lblLutInfo = new System.Windows.Forms.Label();
      this.m_lblGamma = new System.Windows.Forms.Label();
      this.m_lblMode = new System.Windows.Forms.Label();
      this.m_udcTrbGamma = new LorbeVia.UdcTrbControl();
      this.m_loadButtonImageList = new System.Windows.Forms.ImageList(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.m_udcLutNumber)).BeginInit();
      this.flowLayoutPanel1.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      this.flowLayoutPanel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_lblLut
      // 
      this.m_lblLut.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.m_lblLut.AutoSize = true;
      this.m_lblLut.Location = new System.Drawing.Point(3, 94);
      this.m_lblLut.Margin = new System.Windows.Forms.Padding(3);
      this.m_lblLut.Name = "m_lblLut";
      this.m_lblLut.Size = new System.Drawing.Size(72, 13);
      this.m_lblLut.TabIndex = 0;
      this.m_lblLut.Text = "Look-up table";
      // 
      // m_udcLutNumber
      // 
      this.m_udcLutNumber.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.m_udcLutNumber.AutoSize = true;
      this.m_udcLutNumber.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.m_udcLutNumber.Location = new System.Drawing.Point(53, 4);
      this.m_udcLutNumber.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
      this.m_udcLutNumber.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
      this.m_udcLutNumber.Name = "m_udcLutNumber";
      this.m_udcLutNumber.Size = new System.Drawing.Size(45, 20);
      this.m_udcLutNumber.StepSize = ((uint)(1u));
      this.m_udcLutNumber.TabIndex = 2;
      this.m_udcLutNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.m_udcLutNumber.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.flowLayoutPanel1.AutoSize = true;
      this.flowLayoutPanel1.Controls.Add(this.m_lblLutNumber);
      this.flowLayoutPanel1.Controls.Add(this.m_udcLutNumber);
      this.flowLayoutPanel1.Controls.Add(this.m_btnLutLoadFromCsv);
      this.flowLayoutPanel1.Controls.Add(this.m_btnLutLoad);
      this.flowLayoutPanel1.Controls.Add(this.m_btnLutSave);
      this.flowLayoutPanel1.Location = new System.Drawing.Point(106, 86);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.Size = new System.Drawing.Size(255, 29);
      this.flowLayoutPanel1.TabIndex = 4;
      // 
      // m_lblLutNumber
      // 
      this.m_lblLutNumber.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.m_lblLutNumber.AutoSize = true;
      this.m_lblLutNumber.Location = new System.Drawing.Point(3, 8);
      this.m_lblLutNumber.Name = "m_lblLutNumber";
      this.m_lblLutNumber.Size = new System.Drawing.Size(44, 13);
      this.m_lblLutNumber.TabIndex = 4;
      this.m_lblLutNumber.Text = "&Number";
      // 
      // m_btnLutLoadFromCsv
      // 
      this.m_btnLutLoadFromCsv.Image = SelviNex.Properties.Resources.Open;
      this.m_btnLutLoadFromCsv.Location = new System.Drawing.Point(114, 3);
      this.m_btnLutLoadFromCsv.Margin = new System.Windows.Forms.Padding(13, 3, 3, 3);
      this.m_btnLutLoadFromCsv.Name = "m_btnLutLoadFromCsv";
      this.m_btnLutLoadFromCsv.Size = new System.Drawing.Size(30, 23);
      this.m_btnLutLoadFromCsv.TabIndex = 3;
      this.m_btnLutLoadFromCsv.UseVisualStyleBackColor = true;
      this.m_btnLutLoadFromCsv.Click += new System.EventHandler(this.OnLutLoadFromCsv_Click);
      // 
      // m_btnLutSave
      // 
      this.m_btnLutSave.Location = new System.Drawing.Point(209, 3);
      this.m_btnLutSave.Name = "m_btnLutSave";
      this.m_btnLutSave.Size = new System.Drawing.Size(43, 23);
      this.m_btnLutSave.TabIndex = 5;
      this.m_btnLutSave.Text = "Save";
      this.m_btnLutSave.UseVisualStyleBackColor = true;
      this.m_btnLutSave.Click += new System.EventHandler(this.m_btnLutSave_Click);
      // 
      // m_btnLutLoad
      // 
      this.m_btnLutLoad.Location = new System.Drawing.Point(160, 3);
      this.m_btnLutLoad.Margin = new System.Windows.Forms.Padding(13, 3, 3, 3);
      this.m_btnLutLoad.Name = "m_btnLutLoad";
      this.m_btnLutLoad.Size = new System.Drawing.Size(43, 23);
      this.m_btnLutLoad.TabIndex = 6;
      this.m_btnLutLoad.Text = "Load";
      this.m_btnLutLoad.UseVisualStyleBackColor = true;
      this.m_btnLutLoad.Click += new System.EventHandler(this.m_btnLutLoad_Click);
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 2;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 103F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.m_lblLut, 0, 2);
      this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 2);
      this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel2, 1, 0);
      this.tableLayoutPanel1.Controls.Add(this.m_lblGamma, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.m_lblMode, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.m_udcTrbGamma, 1, 1);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 4;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(419, 118);
      this.tableLayoutPanel1.TabIndex = 5;
      // 
      // flowLayoutPanel2
      // 
      this.flowLayoutPanel2.AutoSize = true;
      this.flowLayoutPanel2.Controls.Add(this.m_rdbOff);
      this.flowLayoutPanel2.Controls.Add(this.m_rdbGamma);
      this.flowLayoutPanel2.Controls.Add(this.m_rdbLut);
      this.flowLayoutPanel2.Controls.Add(this.m_lblLutInfo);
      this.flowLayoutPanel2.Location = new System.Drawing.Point(106, 3);
      this.flowLayoutPanel2.Name = "flowLayoutPanel2";
      this.flowLayoutPanel2.Size = new System.Drawing.Size(310, 23);
      this.flowLayoutPanel2.TabIndex = 5;
      // 
      // m_rdbOff
      // 
      this.m_rdbOff.AutoSize = true;
      this.m_rdbOff.Location = new System.Drawing.Point(3, 3);
      this.m_rdbOff.Name = "m_rdbOff";
      this.m_rdbOff.Size = new System.Drawing.Size(39, 17);
      this.m_rdbOff.TabIndex = 0;
      this.m_rdbOff.TabStop = true;
      this.m_rdbOff.Text = "&Off";
      this.m_rdbOff.UseVisualStyleBackColor = true;
      this.m_rdbOff.Click += new System.EventHandler(this.OnModeButton_Click);
      // 
      // m_rdbGamma
      // 
      this.m_rdbGamma.AutoSize = true;
      this.m_rdbGamma.Location = new System.Drawing.Point(48, 3);
      this.m_rdbGamma.Name = "m_rdbGamma";
      this.m_rdbGamma.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
      this.m_rdbGamma.Size = new System.Drawing.Size(81, 17);
      this.m_rdbGamma.TabIndex = 0;
      this.m_rdbGamma.TabStop = true;
      this.m_rdbGamma.Text = "&Gamma";
      this.m_rdbGamma.UseVisualStyleBackColor = true;
      this.m_rdbGamma.Click += new System.EventHandler(this.OnModeButton_Click);
      // 
      // m_rdbLut
      // 
      this.m_rdbLut.AutoSize = true;
      this.m_rdbLut.Location = new System.Drawing.Point(135, 3);
      this.m_rdbLut.Name = "m_rdbLut";
      this.m_rdbLut.Size = new System.Drawing.Size(90, 17);
      this.m_rdbLut.TabIndex = 0;
      this.m_rdbLut.TabStop = true;
      this.m_rdbLut.Text = "&Look-up table";
      this.m_rdbLut.UseVisualStyleBackColor = true;
      this.m_rdbLut.Click += new System.EventHandler(this.OnModeButton_Click);
      // 
      // m_lblLutInfo
      // 
      this.m_lblLutInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.m_lblLutInfo.AutoSize = true;
      this.m_lblLutInfo.Location = new System.Drawing.Point(241, 5);
      this.m_lblLutInfo.Margin = new System.Windows.Forms.Padding(13, 0, 3, 0);
      this.m_lblLutInfo.Name = "m_lblLutInfo";
      this.m_lblLutInfo.Size = new System.Drawing.Size(66, 13);
      this.m_lblLutInfo.TabIndex = 4;
      this.m_lblLutInfo.Text = "(14 -> 14 bit)";
      // 
      // m_lblGamma
      // 
      this.m_lblGamma.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.m_lblGamma.Location = new System.Drawing.Point(3, 49);
      this.m_lblGamma.Margin = new System.Windows.Forms.Padding(3);
      this.m_lblGamma.Name = "m_lblGamma";
      this.m_lblGamma.Size = new System.Drawing.Size(92, 13);
      this.m_lblGamma.TabIndex = 6;
      this.m_lblGamma.Text = "Gamma";
      // 
      // m_lblMode
      // 
      this.m_lblMode.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.m_lblMode.AutoSize = true;
      this.m_lblMode.Location = new System.Drawing.Point(3, 8);
      this.m_lblMode.Margin = new System.Windows.Forms.Padding(3);
      this.m_lblMode.Name = "m_lblMode";
      this.m_lblMode.Size = new System.Drawing.Size(34, 13);
      this.m_lblMode.TabIndex = 0;
      this.m_lblMode.Text = "Mode";
      // 
      // m_udcTrbGamma
      // 
      this.m_udcTrbGamma.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_udcTrbGamma.Label = null;
      this.m_udcTrbGamma.Location = new System.Drawing.Point(106, 32);
      this.m_udcTrbGamma.Maximum = 2147483647;
      this.m_udcTrbGamma.Minimum = 0;
      this.m_udcTrbGamma.Name = "m_udcTrbGamma";
      this.m_udcTrbGamma.Size = new System.Drawing.Size(310, 48);
      this.m_udcTrbGamma.TabIndex = 7;
      this.m_udcTrbGamma.Unit = null;
      this.m_udcTrbGamma.Value = 0;
      // 
      // m_loadButtonImageList
      // 
      this.m_loadButtonImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
      this.m_loadButtonImageList.ImageSize = new System.Drawing.Size(16, 16);
      this.m_loadButtonImageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // SettingsLUTPage
      // 
      this.ClientSize = new System.Drawing.Size(425, 124);
      this.Controls.Add(this.tableLayoutPanel1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.MinimumSize = new System.Drawing.Size(425, 124);
      this.Name = "SettingsLUTPage";
      this.Padding = new System.Windows.Forms.Padding(3);
      this.Text = "Gamma / LUT";
      ((System.ComponentModel.ISupportInitialize)(this.m_udcLutNumber)).EndInit();
      this.flowLayoutPanel1.ResumeLayout(false);
      this.flowLayoutPanel1.PerformLayout();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.flowLayoutPanel2.ResumeLayout(false);
      this.flowLayoutPanel2.PerformLayout();
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.Label m_lblLut;
    /// <summary>
    /// The designer's 0..100 range is replaced in the constructor by the camera's LUT range or by
    /// 0..1.
    /// </summary>
    private LorbeVia.NumericUpDownEx m_udcLutNumber;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Button m_btnLutLoadFromCsv;
    private System.Windows.Forms.ImageList m_loadButtonImageList;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
    private System.Windows.Forms.RadioButton m_rdbOff;
    private System.Windows.Forms.RadioButton m_rdbGamma;
    private System.Windows.Forms.RadioButton m_rdbLut;
    private System.Windows.Forms.Label m_lblGamma;
    private System.Windows.Forms.Label m_lblMode;
    private System.Windows.Forms.Label m_lblLutNumber;
    /// <summary>
    /// Its ValueChanged handler is attached in the constructor only when the camera has the gamma
    /// feature.
    /// </summary>
    private LorbeVia.UdcTrbControl m_udcTrbGamma;
    private System.Windows.Forms.Label m_lblLutInfo;
    private System.Windows.Forms.Button m_btnLutSave;
    private System.Windows.Forms.Button m_btnLutLoad;

    #endregion // Windows Form Designer generated code
  }
}
