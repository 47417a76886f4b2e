/*
 * Connects a generic feature control (a slider with on/off, auto and one-push checkboxes) to the
 * single camera feature chosen by Feature. AttachCamera reads the range, value and state, then
 * enables only the checkboxes whose states the camera supports. If the feature is missing, it
 * disables the control and zeroes it. User changes return through overridden hooks: values are
 * written only in AutoUpdateMode with the state ON, while requested and changed states go out
 * through SetFeatureStatus. A timer created in InitializeComponent polls the camera, so AUTO and
 * ONCE states, and values the user cannot edit, follow the camera. HideUnsupportedElements hides
 * the parts the camera lacks.
 */
using System;
using System.ComponentModel;

namespace MiviRio
{
   /// <summary>
   /// Camera feature controll that is connected to the camera via UniAPI
   /// </summary>
   public class UniApiFeatureControl : MiviRio.CameraFeatureControl
   {
      #region Camera specific variables

      /// <summary>
      /// The feature that every camera call uses. It must be set before AttachCamera, which reads
      /// it.
      /// </summary>
      protected AlliedVisionTech.UniFoundationNet.enUniFeature m_eFeature;
      protected AlliedVisionTech.UniControlNet.UniCamera m_camera;

      /// <summary>
      /// When false, SetValue changes only the control and never the camera.
      /// </summary>
      protected bool m_bAutoUpdateMode;
      protected bool m_bHideUnsupportedElements;

      private System.Windows.Forms.Timer m_updateTimer;
      private System.ComponentModel.IContainer components;
      #endregion

      /// <summary>
      /// Constructor.
      /// </summary>
      public UniApiFeatureControl()
      {
         // This call is required by the designer.
         InitializeComponent();
      }

      #region Camera specific properties

      [Category("Behavior")]
      public AlliedVisionTech.UniFoundationNet.enUniFeature Feature
      {
         get
         {
            return m_eFeature;
         }
         set
         {
            m_eFeature = value;
         }
      }

      [Category("Behavior")]
      public bool AutoUpdateMode
      {
         get
         {
            return m_bAutoUpdateMode;
         }
         set
         {
            m_bAutoUpdateMode = value;
         }
      }

      [Category("Behavior")]
      public bool HideUnsupportedElements
      {
         get
         {
            return m_bHideUnsupportedElements;
         }
         set
         {
            m_bHideUnsupportedElements = value;
            UpdateVisibleStatus();
            Invalidate();
         }
      }
      #endregion

      #region Camera specific functions and event handlers

      /// <summary>
      /// Attach camera to control, update camera feature values, and set available control elements
      /// </summary>
      public void AttachCamera(AlliedVisionTech.UniControlNet.UniCamera camera)
      {
         m_camera = camera;
         // Values are read first. UpdateValues does nothing when the camera is null or lacks the
         // feature, and the else branch below then sets defaults.
         UpdateValues();
         if (m_camera != null && m_camera.HasFeature(m_eFeature))
         {
            Enabled = true;

            OnePushEnabled = m_camera.HasFeatureStatus(m_eFeature, AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ONCE);
            AutoEnabled = m_camera.HasFeatureStatus(m_eFeature, AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_AUTO);
            // The on/off checkbox needs the camera to support both ON and OFF.
            OnOffEnabled = m_camera.HasFeatureStatus(m_eFeature, AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ON) && m_camera.HasFeatureStatus(m_eFeature,
               AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF);
         }
         else
         {
            Enabled = false;
            // With no camera or feature, the control is cleared and shows a 0..100 range at 0.
            m_chkOnOff.Checked = false;

            Minimum = 0;
            Maximum = 100;
            Value = 0;
         }
         // Visibility is recomputed last because it depends on the Enabled and support flags set
         // above.
         UpdateVisibleStatus();
      }

      /// <summary>
      /// Update values from camera
      /// </summary>
      public void UpdateValues()
      {
         // Does nothing without a camera or the feature, so the control keeps its previous range,
         // value and state.
         if (m_camera != null && m_camera.HasFeature(m_eFeature))
         {
            Minimum = (int)m_camera.GetFeatureMin(m_eFeature);
            Maximum = (int)m_camera.GetFeatureMax(m_eFeature);
            Value = (int)m_camera.GetFeatureValue(m_eFeature);
            State = m_camera.GetFeatureStatus(m_eFeature);
         }
      }

      /// <summary>
      /// Runs on every tick of the timer, which is enabled at creation. It polls the state only
      /// while it is ONCE or AUTO, since the camera can change the state by itself in those modes.
      /// It refreshes the value only when the slider is visible but disabled. Camera exceptions are
      /// swallowed, so a failed poll just skips that tick.
      /// </summary>
      private void OnUpdateTimerTick(object sender, System.EventArgs e)
      {
         if (m_camera != null && Enabled)
         {
            try
            {

               if (State == AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ONCE || State == AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_AUTO)
               {
                  State = m_camera.GetFeatureStatus(m_eFeature);
               }
               if (!m_udcTrbControl.Enabled && m_udcTrbControl.Visible)
               {
                  Value = (int)m_camera.GetFeatureValue(m_eFeature);
               }
            }
            catch (AlliedVisionTech.UniControlNet.UniControlException)
            {
            }
         }
      }

      protected override void SetValue(int value)
      {
         // In any state other than ON, or without AutoUpdateMode, only the control's value
         // changes.
         if (m_camera != null && Enabled && AutoUpdateMode && State == AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ON)
         {
            m_camera.SetFeatureValue(m_eFeature, (uint)value);
         }
         base.SetValue(value);
      }

      protected override void RequestStateChange(AlliedVisionTech.UniFoundationNet.enUniFeatureState eNewState)
      {
         if (m_camera != null && Enabled)
         {
            m_camera.SetFeatureStatus(m_eFeature, eNewState);
            // If State is currently AUTO or ONCE, it is left for the timer, which polls the
            // camera's actual status in those states.
            if (this.State != AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_AUTO
               && this.State != AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ONCE)
            {
               this.State = eNewState;
            }
         }
      }

      protected override void HandleStateChanged(AlliedVisionTech.UniFoundationNet.enUniFeatureState eOldState)
      {
         // Compares against the camera first, so a State the timer just copied from the camera is
         // not written back to it.
         if (m_camera != null && m_camera.GetFeatureStatus(m_eFeature) != this.State)
         {
            m_camera.SetFeatureStatus(m_eFeature, this.State);
         }

         base.HandleStateChanged(eOldState);
      }

      #endregion

      private void UpdateVisibleStatus()
      {
         // When hiding is off, every element shows. When it is on, each element shows only if the
         // control is enabled and the camera supports that element.
         m_chkOnOff.Visible = !m_bHideUnsupportedElements || (Enabled && OnOffEnabled);
         m_udcTrbControl.Visible = !m_bHideUnsupportedElements || Enabled;
         m_chkAuto.Visible = !m_bHideUnsupportedElements || (Enabled && AutoEnabled);
         m_chkOnce.Visible = !m_bHideUnsupportedElements || (Enabled && OnePushEnabled);
      }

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

      #region Component Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.m_updateTimer = new System.Windows.Forms.Timer(this.components);
         this.SuspendLayout();
         // 
         // m_updateTimer
         // 
         this.m_updateTimer.Enabled = true;
         this.m_updateTimer.Tick += new System.EventHandler(this.OnUpdateTimerTick);
         // 
         // UniApiFeatureControl
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.Maximum = 2147483647;
         this.Name = "UniApiFeatureControl";
         this.Size = new System.Drawing.Size(405, 78);
         this.Value = 0;
         this.ResumeLayout(false);
      }
      #endregion
   }
}
