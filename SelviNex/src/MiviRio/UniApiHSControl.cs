/*
 * Binds a hue/saturation control to the camera's hue and saturation features, which are treated as
 * one unit. AttachCamera decides support and copies the hue range and the raw saturation range. It
 * enables on/off only if both features accept both ON and OFF, then UpdateValuesFromCamera loads
 * the on state, hue and saturation. The control shows saturation on a 0..200 scale, and the two
 * private helpers convert between that scale and the camera's range. User changes to on/off, hue
 * and saturation reach the camera through the overridden hooks.
 */
using System.ComponentModel;
using System.Windows.Forms;

using LorbeVia;

namespace MiviRio
{
   /// <summary>
   /// UniAPI-controlled version of HSControl
   /// </summary>
   public class UniApiHSControl : LorbeVia.HSControl
   {
      private AlliedVisionTech.UniControlNet.UniCamera m_camera;
      /// <summary>
      /// True only when the camera has both hue and saturation. Every camera write below checks it,
      /// and Enabled, so with no camera attached, or on a disabled (read-only) page, edits stay in the control.
      /// </summary>
      private bool m_hasFeature;
      /// <summary>
      /// Raw camera saturation bounds, stored at attach time and used by both conversions. They are
      /// meaningful only while m_hasFeature is true.
      /// </summary>
      private uint m_saturationMin;
      private uint m_saturationMax;

      private System.ComponentModel.IContainer components;

      public UniApiHSControl()
      {
         // This call is required by the designer.
         InitializeComponent();
      }

      public void AttachCamera(AlliedVisionTech.UniControlNet.UniCamera camera)
      {
         m_camera = camera;
         if (m_camera != null)
         {
            m_hasFeature = m_camera.HasFeature(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_HUE)
               && m_camera.HasFeature(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_SATURATION);
         }
         else
         {
            m_hasFeature = false;
         }
         // The ranges are stored before UpdateValuesFromCamera runs, so the saturation conversion
         // uses the current camera's bounds.
         if (m_hasFeature)
         {
            this.HueMinimum = m_camera.HueMin;
            this.HueMaximum = m_camera.HueMax;
            m_saturationMin = m_camera.GetFeatureMin(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_SATURATION);
            m_saturationMax = m_camera.GetFeatureMax(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_SATURATION);
            this.Enabled = true;
            this.OnOffEnabled = m_camera.HasFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_HUE, AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ON)
               && m_camera.HasFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_HUE, AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF)
               && m_camera.HasFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_SATURATION, AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ON)
               && m_camera.HasFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_SATURATION, AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF);
         }
         else
         {
            // Without both features the control is disabled, has no on/off switch, and shows off.
            this.Enabled = false;
            this.OnOffEnabled = false;
            this.IsOn = false;
         }
         UpdateValuesFromCamera();
      }

      public void UpdateValuesFromCamera()
      {
         if (m_hasFeature)
         {
            if (this.OnOffEnabled)
            {
               // Shows on only when both features report ON; if either is off, the whole control
               // shows off.
               this.IsOn = m_camera.GetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_HUE) == AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ON
                  && m_camera.GetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_SATURATION) == AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ON;
            }
            else
            {
               this.IsOn = true;
            }
            this.HueValue = m_camera.HueValue;
            // The camera's raw saturation is converted to the 0..200 control scale.
            uint saturation = m_camera.GetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_SATURATION);
            this.SaturationValue = SaturationUniApiToControl(saturation);
         }
         else
         {
            this.HueValue = 0.0f;
            // Defaults when unsupported: hue 0, and saturation 100, the midpoint of the 0..200
            // scale.
            this.SaturationValue = 100;
            this.IsOn = false;
         }
      }

      protected override void OnOnOffChanged()
      {
         // The same state goes to both features, so they always switch together.
         AlliedVisionTech.UniFoundationNet.enUniFeatureState newState = this.IsOn ? AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_ON
            : AlliedVisionTech.UniFoundationNet.enUniFeatureState.UF_FTR_STATE_OFF;
         if (m_hasFeature && this.Enabled)
         {
            m_camera.SetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_HUE, newState);
            m_camera.SetFeatureStatus(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_SATURATION, newState);
         }
         base.OnOnOffChanged();
      }

      protected override void OnHueValueChanged()
      {
         if (m_hasFeature && this.Enabled)
         {
            m_camera.HueValue = this.HueValue;
            // The hue is written and then read back, so the control shows the value the camera
            // actually kept.
            this.HueValue = m_camera.HueValue;
         }
         base.OnHueValueChanged();
      }

      protected override void OnSaturationValueChanged()
      {
         if (m_hasFeature && this.Enabled)
         {
            // The 0..200 control value is converted back to the camera's raw range before writing.
            m_camera.SetFeatureValue(AlliedVisionTech.UniFoundationNet.enUniFeature.UF_FEATURE_COLOR_SATURATION, SaturationControlToUniApi(SaturationValue));
         }
         base.OnSaturationValueChanged();
      }

      private int SaturationUniApiToControl(uint uniApiValue)
      {
         // Maps min..max onto 0..200, rounding to nearest. For example, with a range of 0..100, a
         // camera value of 50 gives 50*200/100+0.5 = 100.5, which truncates to 100.
         return (int)(((float)(uniApiValue - m_saturationMin)) * 200.0f / (float)(m_saturationMax - m_saturationMin) + 0.5f);
      }

      private uint SaturationControlToUniApi(float controlValue)
      {
         // Inverse of the conversion above. With a range of 0..100, control 100 gives
         // 100*100/200+0.5 = 50.5, which truncates to 50; adding the minimum of 0 leaves 50.
         return (uint)(controlValue * (float)(m_saturationMax - m_saturationMin) / 200.0f + 0.5f) + m_saturationMin;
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
         components = new System.ComponentModel.Container();
      }
      #endregion
   }
}
