/*
 * A Windows Forms control for one camera feature, built from an on/off checkbox, a value slider,
 * and Auto and Once toggle buttons, all driven by a four-state feature state. User actions go from
 * the click handlers through the virtual RequestStateChange. In the base class that method sets
 * State at once. The State setter then reconfigures every child control and calls
 * HandleStateChanged, which raises StateChanged. Slider moves travel through OnValueChanged and
 * the Value setter into the virtual SetValue, which raises ValueChanged. Stored per-mode flags
 * remember which buttons the feature supports, so that entering ON can restore them.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using LorbeVia;

namespace MiviRio
{
   /// <summary>
   /// Control for changing parameters of a camera feature.
   /// </summary>
   public class CameraFeatureControl : System.Windows.Forms.UserControl
   {
      #region Designer generated code

      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components;
      /// <summary>
      /// Holds two LED images. The State setter shows index 0 on a mode button that is not active
      /// and index 1 on the button of the active AUTO or ONCE mode.
      /// </summary>
      private System.Windows.Forms.ImageList m_buttonImageList;
      protected System.Windows.Forms.CheckBox m_chkAuto;
      /// <summary>
      /// The State setter detaches this box's CheckedChanged handler while it syncs the box. Only
      /// changes made by the user therefore request a new state.
      /// </summary>
      protected System.Windows.Forms.CheckBox m_chkOnOff;
      protected System.Windows.Forms.CheckBox m_chkOnce;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
      /// <summary>
      /// Backs the Minimum, Maximum and Value properties directly. This class keeps no separate
      /// copy of the range or value.
      /// </summary>
      protected LorbeVia.UdcTrbControl m_udcTrbControl;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraFeatureControl));
         this.m_buttonImageList = new System.Windows.Forms.ImageList(this.components);
         this.m_chkOnOff = new System.Windows.Forms.CheckBox();
         this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
         this.m_chkOnce = new System.Windows.Forms.CheckBox();
         this.m_chkAuto = new System.Windows.Forms.CheckBox();
         this.m_udcTrbControl = new LorbeVia.UdcTrbControl();
         this.tableLayoutPanel1.SuspendLayout();
         this.SuspendLayout();
         // 
         // m_buttonImageList
         // 
         this.m_buttonImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_buttonImageList.ImageStream")));
         this.m_buttonImageList.TransparentColor = System.Drawing.Color.White;
         this.m_buttonImageList.Images.SetKeyName(0, "LED_7x7_grey.bmp");
         this.m_buttonImageList.Images.SetKeyName(1, "LED_7x7_green.bmp");
         // 
         // m_chkOnOff
         // 
         this.m_chkOnOff.Anchor = System.Windows.Forms.AnchorStyles.Left;
         this.m_chkOnOff.Location = new System.Drawing.Point(5, 18);
         this.m_chkOnOff.Margin = new System.Windows.Forms.Padding(5);
         this.m_chkOnOff.Name = "m_chkOnOff";
         this.m_chkOnOff.Size = new System.Drawing.Size(15, 14);
         this.m_chkOnOff.TabIndex = 5;
         this.m_chkOnOff.UseVisualStyleBackColor = true;
         this.m_chkOnOff.CheckedChanged += new System.EventHandler(this.OnOnOffCheckedChanged);
         // 
         // tableLayoutPanel1
         // 
         this.tableLayoutPanel1.ColumnCount = 4;
         this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
         this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
         this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
         this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
         this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
         this.tableLayoutPanel1.Controls.Add(this.m_chkOnce, 3, 0);
         this.tableLayoutPanel1.Controls.Add(this.m_chkAuto, 2, 0);
         this.tableLayoutPanel1.Controls.Add(this.m_chkOnOff, 0, 0);
         this.tableLayoutPanel1.Controls.Add(this.m_udcTrbControl, 1, 0);
         this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
         this.tableLayoutPanel1.Name = "tableLayoutPanel1";
         this.tableLayoutPanel1.RowCount = 1;
         this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
         this.tableLayoutPanel1.Size = new System.Drawing.Size(350, 50);
         this.tableLayoutPanel1.TabIndex = 2;
         // 
         // m_chkOnce
         // 
         this.m_chkOnce.Anchor = System.Windows.Forms.AnchorStyles.None;
         this.m_chkOnce.Appearance = System.Windows.Forms.Appearance.Button;
         this.m_chkOnce.ImageAlign = System.Drawing.ContentAlignment.TopRight;
         this.m_chkOnce.ImageIndex = 0;
         this.m_chkOnce.ImageList = this.m_buttonImageList;
         this.m_chkOnce.Location = new System.Drawing.Point(295, 13);
         this.m_chkOnce.Margin = new System.Windows.Forms.Padding(5);
         this.m_chkOnce.Name = "m_chkOnce";
         this.m_chkOnce.Size = new System.Drawing.Size(50, 23);
         this.m_chkOnce.TabIndex = 3;
         this.m_chkOnce.Text = "1x";
         this.m_chkOnce.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         this.m_chkOnce.UseVisualStyleBackColor = true;
         this.m_chkOnce.Click += new System.EventHandler(this.OnOnceClicked);
         // 
         // m_chkAuto
         // 
         this.m_chkAuto.Anchor = System.Windows.Forms.AnchorStyles.None;
         this.m_chkAuto.Appearance = System.Windows.Forms.Appearance.Button;
         this.m_chkAuto.ImageAlign = System.Drawing.ContentAlignment.TopRight;
         this.m_chkAuto.ImageIndex = 0;
         this.m_chkAuto.ImageList = this.m_buttonImageList;
         this.m_chkAuto.Location = new System.Drawing.Point(235, 13);
         this.m_chkAuto.Margin = new System.Windows.Forms.Padding(5);
         this.m_chkAuto.Name = "m_chkAuto";
         this.m_chkAuto.Size = new System.Drawing.Size(50, 23);
         this.m_chkAuto.TabIndex = 3;
         this.m_chkAuto.Text = "Auto";
         this.m_chkAuto.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         this.m_chkAuto.UseVisualStyleBackColor = true;
         this.m_chkAuto.Click += new System.EventHandler(this.OnAutoClicked);
         // 
         // m_udcTrbControl
         // 
         this.m_udcTrbControl.Dock = System.Windows.Forms.DockStyle.Fill;
         this.m_udcTrbControl.Label = null;
         this.m_udcTrbControl.Location = new System.Drawing.Point(28, 3);
         this.m_udcTrbControl.Maximum = 2147483647;
         this.m_udcTrbControl.Minimum = 0;
         this.m_udcTrbControl.Name = "m_udcTrbControl";
         this.m_udcTrbControl.Size = new System.Drawing.Size(199, 44);
         this.m_udcTrbControl.TabIndex = 6;
         this.m_udcTrbControl.Unit = null;
         this.m_udcTrbControl.Value = 0;
         this.m_udcTrbControl.ValueChanged += new LorbeVia.UdcTrbControl.ValueChangedHandler(this.OnValueChanged);
         // 
         // CameraFeatureControl
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.tableLayoutPanel1);
         this.MinimumSize = new System.Drawing.Size(350, 34);
         this.Name = "CameraFeatureControl";
         this.Size = new System.Drawing.Size(350, 50);
         this.tableLayoutPanel1.ResumeLayout(false);
         this.ResumeLayout(false);

      }
      #endregion

      #region State Machine

      /// <summary>
      /// Change this only through the State setter, which reconfigures the buttons and slider and
      /// raises StateChanged.
      /// </summary>
      private AlliedVisionTech.UniFoundationNet.enUniFeatureState m_eState;
      /// <summary>
      /// An external label that this control disables and enables along with itself. It is only
      /// referenced here and is not added to Controls or disposed.
      /// </summary>
      protected System.Windows.Forms.Label m_label;

      private bool m_bOnOffEnabled = true;
      /// <summary>
      /// Remembered so that entering ON re-enables only the supported buttons after OFF or ONCE
      /// disabled them.
      /// </summary>
      private bool m_bOnePushEnabled = true;
      /// <summary>
      /// Read only when State becomes ON. Together with m_bOnePushEnabled, it decides which mode
      /// buttons come back.
      /// </summary>
      private bool m_bAutoEnabled = true;

      /// <summary>
      /// Constructor.
      /// </summary>
      public CameraFeatureControl()
      {
         InitializeComponent();
         // The parts start as in the initial OFF state.
         m_udcTrbControl.Enabled = false;
         m_chkAuto.Enabled = false;
         m_chkOnce.Enabled = false;
      }
      /// <summary>
      /// Raised from HandleStateChanged with the old and new state. The null check makes having no
      /// subscribers harmless.
      /// </summary>
      [Category("Property Changed")]
      public event StateChangedHandler StateChanged;
      /// <summary>
      /// Raised by SetValue on every Value assignment, whether it comes from code or from the
      /// slider.
      /// </summary>
      [Category("Property Changed")]
      public event ValueChangedHandler ValueChanged;

      [Category("Behavior")]
      public AlliedVisionTech.UniFoundationNet.enUniFeatureState State
      {
         get
         {
            return m_eState;
         }
         set
         {
            // Setting the current state again does nothing: no button reset and no StateChanged.
            if (value != m_eState)
            {
               AlliedVisionTech.UniFoundationNet.enUniFeatureState eOldState = m_eState;
               m_eState = value;
               // Without detaching, assigning Checked would run OnOnOffCheckedChanged. For
               // example, setting AUTO from OFF checks the box, and the handler would request ON,
               // re-entering this setter in the middle of the change.
               m_chkOnOff.CheckedChanged -= this.OnOnOffCheckedChanged;
               // Every state except OFF checks the box, so AUTO and ONCE both appear switched on.
               m_chkOnOff.Checked = (m_eState != AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF);
               m_chkOnOff.CheckedChanged += this.OnOnOffCheckedChanged;
               // The switch has no default. Any other enum value leaves the buttons as they were
               // but still raises StateChanged.
               switch (m_eState)
               {
                  // OFF leaves only the on/off box usable.
                  case AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF:
                     m_udcTrbControl.Enabled = false;
                     m_chkAuto.Enabled = false;
                     m_chkOnce.Enabled = false;
                     m_chkAuto.Checked = false;
                     m_chkOnce.Checked = false;
                     m_chkAuto.ImageIndex = 0;
                     m_chkOnce.ImageIndex = 0;
                     break;
                  case AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ON:
                     m_udcTrbControl.Enabled = true;
                     // Restored from the stored flags rather than set to true, so unsupported
                     // modes stay disabled.
                     m_chkAuto.Enabled = m_bAutoEnabled;
                     m_chkOnce.Enabled = m_bOnePushEnabled;
                     m_chkAuto.Checked = false;
                     m_chkOnce.Checked = false;
                     m_chkAuto.ImageIndex = 0;
                     m_chkOnce.ImageIndex = 0;
                     break;
                  // The Auto button keeps its enabled state so it can be clicked again to leave
                  // AUTO. The slider is locked while the camera drives the value.
                  case AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_AUTO:
                     m_udcTrbControl.Enabled = false;
                     m_chkOnce.Enabled = false;
                     m_chkAuto.Checked = true;
                     m_chkOnce.Checked = false;
                     m_chkAuto.ImageIndex = 1;
                     m_chkOnce.ImageIndex = 0;
                     break;
                  // ONCE disables every button, so leaving it depends on State being set from
                  // outside this class.
                  case AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ONCE:
                     m_udcTrbControl.Enabled = false;
                     m_chkAuto.Enabled = false;
                     m_chkOnce.Enabled = false;
                     m_chkAuto.Checked = false;
                     m_chkOnce.Checked = true;
                     m_chkAuto.ImageIndex = 0;
                     m_chkOnce.ImageIndex = 1;
                     break;
               }
               // Raised after the child controls are updated, with the previous state.
               HandleStateChanged(eOldState);
            }
         }
      }

      /// <summary>
      /// Passed straight to the slider. This class does not check that Minimum stays at or below
      /// Maximum.
      /// </summary>
      [Category("Behavior")]
      public int Minimum
      {
         get
         {
            return m_udcTrbControl.Minimum;
         }
         set
         {
            m_udcTrbControl.Minimum = value;
         }
      }

      [Category("Behavior")]
      public int Maximum
      {
         get
         {
            return m_udcTrbControl.Maximum;
         }
         set
         {
            m_udcTrbControl.Maximum = value;
         }
      }

      [Category("Behavior")]
      public int Value
      {
         get
         {
            return m_udcTrbControl.Value;
         }
         set
         {
            SetValue(value);
         }
      }

      [Category("Behavior")]
      public System.Windows.Forms.Label Label
      {
         get
         {
            return m_label;
         }
         // A label assigned later picks up the control's current enabled state. A label that is
         // replaced keeps whatever state it last had.
         set
         {
            m_label = value;
            if (m_label != null)
            {
               // The label follows the control's enabled state.
               m_label.Enabled = Enabled;
            }
         }
      }

      /// <summary>
      /// This hides the base Enabled rather than overriding it. Only a call through this type or a
      /// derived type updates the label; setting Enabled through a Control reference skips it.
      /// </summary>
      [Category("Behavior")]
      public new bool Enabled
      {
         get
         {
            return base.Enabled;
         }
         set
         {
            if (m_label != null)
            {
               m_label.Enabled = value;
            }
            base.Enabled = value;
         }
      }

      [Category("Behavior")]
      public bool OnOffEnabled
      {
         get
         {
            return m_chkOnOff.Enabled;
         }
         set
         {
            // The getter returns the checkbox's Enabled, which the State setter changes. It can
            // therefore differ from the stored flag.
            m_bOnOffEnabled = value;
            m_chkOnOff.Enabled = value;
         }
      }

      /// <summary>
      /// Reads the button's current Enabled value. This is false in OFF and ONCE even when the
      /// feature supports one-push, so it can differ from m_bOnePushEnabled.
      /// </summary>
      [Category("Behavior")]
      public bool OnePushEnabled
      {
         get
         {
            return m_chkOnce.Enabled;
         }
         set
         {
            m_bOnePushEnabled = value;
            m_chkOnce.Enabled = value;
         }
      }

      [Category("Behavior")]
      public bool AutoEnabled
      {
         get
         {
            return m_chkAuto.Enabled;
         }
         set
         {
            m_bAutoEnabled = value;
            m_chkAuto.Enabled = value;
         }
      }

      /// <summary>
      /// Checking the box requests ON and unchecking it requests OFF. Unchecking while in AUTO
      /// therefore leaves AUTO for OFF.
      /// </summary>
      private void OnOnOffCheckedChanged(object sender, System.EventArgs e)
      {
         if (m_chkOnOff.Checked)
         {
            RequestStateChange(AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ON);
         }
         else
         {
            RequestStateChange(AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF);
         }
      }

      private void OnValueChanged(object sender, int value)
      {
         // Routes slider changes through Value so SetValue, including overrides, runs and
         // ValueChanged is raised.
         Value = m_udcTrbControl.Value;
      }

      private void OnAutoClicked(object sender, System.EventArgs e)
      {
         if (m_chkAuto.Checked)
         {
            RequestStateChange(AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_AUTO);
         }
         else
         {
            // The click has already unchecked the box. Re-check it so it stays lit until the new
            // state clears it. The on/off box chooses between ON and OFF.
            m_chkAuto.Checked = true;
            // Example: in AUTO the setter has checked the on/off box, so a click that unchecks
            // Auto requests ON. The State setter then clears the Auto button and shows image 0.
            if (m_chkOnOff.Checked)
            {
               RequestStateChange(AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ON);
            }
            else
            {
               RequestStateChange(AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF);
            }
         }
      }

      /// <summary>
      /// A click that leaves the box unchecked does nothing.
      /// </summary>
      private void OnOnceClicked(object sender, System.EventArgs e)
      {
         if (m_chkOnce.Checked)
         {
            // Sets State directly, bypassing RequestStateChange, so overrides of that method are
            // not used here. HandleStateChanged still runs.
            this.State = AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ONCE;
         }
      }

      /// <summary>
      /// Overrides should call the base so the slider and the ValueChanged event still update.
      /// </summary>
      protected virtual void SetValue(int value)
      {
         // The slider is written only when the value differs. ValueChanged is raised on every
         // call, even when the value is unchanged.
         if (m_udcTrbControl.Value != value)
         {
            // When the call comes from OnValueChanged, the slider already holds this value, so
            // this write is skipped.
            m_udcTrbControl.Value = value;
         }
         if (ValueChanged != null)
         {
            ValueChanged(this, value);
         }
      }

      /// <summary>
      /// Hook for derived classes. The base applies the state immediately.
      /// </summary>
      protected virtual void RequestStateChange(AlliedVisionTech.UniFoundationNet.enUniFeatureState eNewState)
      {
         // Every state request from the on/off box and the Auto button passes through here. An
         // override may forward the request elsewhere, delay it, or drop it.
         this.State = eNewState;
      }

      /// <summary>
      /// An override that does not call the base suppresses StateChanged for every state change.
      /// </summary>
      protected virtual void HandleStateChanged(AlliedVisionTech.UniFoundationNet.enUniFeatureState eOldState)
      {
         if (StateChanged != null)
         {
            // m_eState was assigned before this call, so this.State is already the new state.
            StateChanged(this, eOldState, this.State);
         }
      }

      /// <summary>
      /// Declared inside the class, so subscribers refer to these delegates as
      /// CameraFeatureControl.StateChangedHandler and CameraFeatureControl.ValueChangedHandler.
      /// </summary>
      public delegate void StateChangedHandler(object sender, AlliedVisionTech.UniFoundationNet.enUniFeatureState eOldState, AlliedVisionTech.UniFoundationNet.enUniFeatureState eCurrState);
      public delegate void ValueChangedHandler(object sender, int value);

      #endregion
   }
}
