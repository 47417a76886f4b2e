/*
 * Binds a color-correction matrix editor to the camera's color-correction feature. AttachCamera
 * records whether the camera supports the feature and calls UpdateValuesFromCamera. That method
 * either loads the camera's matrix, range and state support into the inherited control, or fills
 * the grid with 1000 on the diagonal and 0 elsewhere and disables it. User edits come back through
 * the overridden hooks: a coefficient change updates the cached matrix and assigns it back, the
 * on/off toggle sets the feature status, and reset requests a one-time correction and reloads.
 * m_internalCoefficientChange is raised during grid fills so they are not echoed back to the
 * camera.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LorbeVia;

namespace MiviRio
{
   /// <summary>
   /// UniAPI-controlled version of CCMControl
   /// </summary>
   public class UniApiCCMControl : LorbeVia.CCMControl
   {
      private System.ComponentModel.IContainer components;

      /// <summary>
      /// Null until AttachCamera. Camera calls are guarded by m_hasFeature, which is false whenever
      /// this is null.
      /// </summary>
      private AlliedVisionTech.UniControlNet.UniCamera m_camera;
      private bool m_hasFeature;
      /// <summary>
      /// Matrix last read from the camera, or null if the feature is missing or the read threw.
      /// OnCoefficientChanged edits it in place and assigns the whole matrix back.
      /// </summary>
      private AlliedVisionTech.UniFoundationNet.ColorCorrectionMatrix m_matrix;

      /// <summary>
      /// True only while UpdateValuesFromCamera is pushing coefficients into the grid.
      /// OnCoefficientChanged checks it so those fills are not written back to the camera one by
      /// one.
      /// </summary>
      private bool m_internalCoefficientChange;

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
         // UniApiCCMControl
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.Name = "UniApiCCMControl";
         this.Size = new System.Drawing.Size(366, 167);
         this.ResumeLayout(false);

      }

      public UniApiCCMControl()
      {
         // required by the designer
         InitializeComponent();
      }

      /// <summary>
      /// Passing null detaches the camera: m_hasFeature becomes false, so the reload resets the
      /// grid and disables the control.
      /// </summary>
      public void AttachCamera(AlliedVisionTech.UniControlNet.UniCamera camera)
      {
         m_camera = camera;
         if (m_camera != null)
         {
            m_hasFeature = m_camera.HasFeature(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_CORRECTION);
         }
         else
         {
            m_hasFeature = false;
         }
         UpdateValuesFromCamera();
      }

      public void UpdateValuesFromCamera()
      {
         if (m_hasFeature)
         {
            try
            {
               // If reading the matrix throws, the grid is disabled and the matrix dropped. The
               // control itself stays enabled, so on/off and reset still work.
               m_matrix = m_camera.ColorCorrectionMatrix;
               this.MatrixEnabled = true;
               this.Minimum = m_matrix.Minimum;
               this.Maximum = m_matrix.Maximum;
            }
            catch(AlliedVisionTech.UniControlNet.UniControlException)
            {
               m_matrix = null;
               this.MatrixEnabled = false;
            }

            this.Enabled = true;
            // The toggle is offered only when the camera accepts both the ON and the OFF state for
            // color correction.
            this.OnOffEnabled = m_camera.HasFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_CORRECTION,
               AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ON)
               && m_camera.HasFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_CORRECTION,
               AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF);
            this.ResetEnabled = m_camera.HasFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_CORRECTION,
               AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ONCE);
            if (OnOffEnabled)
            {
               this.IsOn = m_camera.GetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_CORRECTION)
                  == AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ON;
            }
            else
            {
               // Without an on/off switch, the correction is shown as permanently on.
               this.IsOn = true;
            }
            if (m_matrix != null)
            {
               m_internalCoefficientChange = true;
               // Copies all nine cells of the 3x3 matrix; both indices run from 0 to 2.
               for (int sourceColor = 0; sourceColor < 3; ++sourceColor)
               {
                  for (int destinationColor = 0; destinationColor < 3; ++destinationColor)
                  {
                     SetCoefficient(sourceColor, destinationColor, m_matrix.GetCoefficient(sourceColor, destinationColor));
                  }
               }
               m_internalCoefficientChange = false;
            }
         }
         else
         {
            m_internalCoefficientChange = true;
            for (int sourceColor = 0; sourceColor < 3; ++sourceColor)
            {
               for (int destinationColor = 0; destinationColor < 3; ++destinationColor)
               {
                  // Diagonal cells get 1000 and the rest 0; for example (1,1) is 1000 and (1,2) is
                  // 0.
                  if (sourceColor == destinationColor)
                  {
                     SetCoefficient(sourceColor, destinationColor, 1000);
                  }
                  else
                  {
                     SetCoefficient(sourceColor, destinationColor, 0);
                  }
               }
            }
            m_internalCoefficientChange = false;

            // Disabling here makes every hook skip its camera write, so later edits stay in the
            // control.
            this.Enabled = false;
            this.IsOn = false;
         }
      }

      protected override void OnOnOffChanged()
      {
         // A toggle made while the control is disabled, or on a camera that cannot switch, changes
         // only the control.
         if (m_hasFeature && this.Enabled && this.OnOffEnabled)
         {
            m_camera.SetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_CORRECTION,
               this.IsOn ? AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ON : AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF);
         }
         base.OnOnOffChanged();
      }

      protected override void OnCoefficientChanged(int sourceColorIndex, int destinationColorIndex)
      {
         if (m_hasFeature && this.Enabled && m_matrix != null && !m_internalCoefficientChange)
         {
            // Only the edited cell is copied into m_matrix. The other cells keep the values last
            // read, and the whole matrix is sent back.
            int coefficient = this.GetCoefficient(sourceColorIndex, destinationColorIndex);
            m_matrix.SetCoefficient(sourceColorIndex, destinationColorIndex, coefficient);
            m_camera.ColorCorrectionMatrix = m_matrix;
         }
         base.OnCoefficientChanged(sourceColorIndex, destinationColorIndex);
      }

      protected override void OnReset_Click(object sender, System.EventArgs e)
      {
         if (m_hasFeature && this.Enabled)
         {
            // ONCE asks the camera for a one-time correction. The reload that follows brings the
            // resulting coefficients into the grid.
            m_camera.SetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_CORRECTION,
               AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ONCE);
            UpdateValuesFromCamera();
            this.Enabled = true;
         }

         base.OnReset_Click(sender, e);
      }
   }
}
