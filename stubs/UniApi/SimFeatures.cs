// Stand-in for the camera SDK: the feature table of a simulated camera.
using System;
using System.Collections.Generic;
using AlliedVisionTech.UniFoundationNet;

namespace AlliedVisionTech.UniControlNet
{
    /// <summary>One feature: range, value, the states it supports and its state.</summary>
    internal class SimFeature
    {
        public readonly enUniFeature Id;
        public uint Min, Max, Value, DefaultValue;
        public enUniFeatureState[] States;
        public enUniFeatureState DefaultState;
        private enUniFeatureState m_state;
        /// <summary>Feature whose state this one shares, or null.</summary>
        public SimFeature StateOwner;
        /// <summary>Whether settings files and profiles hold it.</summary>
        public bool Persist = true;

        public SimFeature(enUniFeature id, uint min, uint max, uint value, enUniFeatureState state, params enUniFeatureState[] states)
        {
            Id = id;
            Min = min;
            Max = max;
            Value = DefaultValue = value;
            m_state = DefaultState = state;
            States = states;
        }

        public enUniFeatureState State
        {
            get { return StateOwner != null ? StateOwner.State : m_state; }
            set
            {
                if (StateOwner != null)
                    StateOwner.State = value;
                else
                    m_state = value;
            }
        }

        public bool Supports(enUniFeatureState state)
        {
            return Array.IndexOf(StateOwner != null ? StateOwner.States : States, state) >= 0;
        }

        public void Reset()
        {
            Value = DefaultValue;
            if (StateOwner == null)
                m_state = DefaultState;
        }
    }

    public partial class UniCamera
    {
        private const uint ShutterReference = 10000;   // µs giving a half-full image at gain 0

        private Dictionary<enUniFeature, SimFeature> m_features;

        /// <summary>
        /// Ranges, defaults and supported states exist only as the numbers passed here and kept in
        /// memory, whereas the real camera SDK reports them from the connected camera; changing a
        /// number here changes only this simulation.
        /// </summary>
        private SimFeature Add(enUniFeature id, uint min, uint max, uint value, enUniFeatureState state, params enUniFeatureState[] states)
        {
            SimFeature feature = new SimFeature(id, min, max, value, state, states);
            m_features[id] = feature;
            return feature;
        }

        /// <summary>Builds the features this camera model offers, all at their defaults.</summary>
        private void CreateFeatures()
        {
            const enUniFeatureState Off = enUniFeatureState.UF_FTR_STATE_OFF, On = enUniFeatureState.UF_FTR_STATE_ON,
                Auto = enUniFeatureState.UF_FTR_STATE_AUTO, Once = enUniFeatureState.UF_FTR_STATE_ONCE;
            m_features = new Dictionary<enUniFeature, SimFeature>();
            uint maxLevel = (1u << (int)m_config.Depth) - 1;

            Add(enUniFeature.tiBrightness, 0, 1023, 0, On, On);
            Add(enUniFeature.tiGain, 0, 24, 0, On, On, Auto, Once);
            Add(enUniFeature.tiTargetGreyLevel, 16, 240, 128, On, On);
            SimFeature shutterMode = Add(enUniFeature.eUNI_ID_SHUTTER_MODE, 0, 0, 0, On, On, Auto, Once);
            Add(enUniFeature.eUNI_ID_SHUTTER, 10, 1000000, ShutterReference, On, On, Auto, Once).StateOwner = shutterMode;
            Add(enUniFeature.FID_AutoFunctionShutterLowerLimit, 10, 1000000, 10, On, On);
            Add(enUniFeature.FID_AutoFunctionShutterUpperLimit, 10, 1000000, 1000000, On, On);
            Add(enUniFeature.eUF_SHARPNESS, 0, 4, 0, Off, Off, On);
            Add(enUniFeature.GAMMA, 40, 250, 100, Off, Off, On);
            Add(enUniFeature.LUT, 0, LutTables - 1, 0, Off, Off, On, enUniFeatureState.enLoadLUT, enUniFeatureState.enSaveLUT);
            Add(enUniFeature.UNI_FEATURE_FRAMERATE, 1, (uint)Math.Max(1, Math.Round(m_config.FrameRate)), (uint)Math.Max(1, Math.Round(m_config.FrameRate)), On, Off, On);
            Add(enUniFeature.eFEATURE_RESET, 0, 0, 0, Off, enUniFeatureState.eEXECUTE).Persist = false;
            SimFeature profile = Add(enUniFeature.enUCC_FEAT_UserProfile, 0, UserProfileCount, 0, On, On,
                enUniFeatureState.enFeatureState_Available, enUniFeatureState.enFeatureState_ReadOnly);
            profile.Persist = false;

            // Auto-function area: the four features share one state.
            SimFeature aoiWidth = Add(enUniFeature.FID_AutoFunctionAOIWidth, 16, m_config.Width, m_config.Width, Off,
                Off, enUniFeatureState.FST_Activate, enUniFeatureState.FST_DisplayInImg);
            Add(enUniFeature.FID_AutoFunctionAOIHeight, 16, m_config.Height, m_config.Height, Off).StateOwner = aoiWidth;
            Add(enUniFeature.FID_AutoFunctionAOIOffsetX, 0, m_config.Width - 16, 0, Off).StateOwner = aoiWidth;
            Add(enUniFeature.FID_AutoFunctionAOIOffsetY, 0, m_config.Height - 16, 0, Off).StateOwner = aoiWidth;
            Add(enUniFeature.FID_AutoFunctionAOIHOffsetInc, 4, 4, 4, On, On).Persist = false;
            Add(enUniFeature.FID_AutoFunctionAOIVOffsetInc, 2, 2, 2, On, On).Persist = false;

            if (m_config.GigE)
            {
                Add(enUniFeature.GevSCPSPacketSize, 576, 9000, 1500, On, On);
            }
            else
            {
                Add(enUniFeature.FORMAT7_FLAGS_PROCESSING, 0, 0, 0, Off, Off, On);
                Add(enUniFeature.UNI_FEATURE_TRIGGERDELAY, 0, 4095, 0, Off, Off, On);
            }

            if (m_config.IsColor && !m_config.IsCyMg)
            {
                SimFeature ub = Add(enUniFeature.WhiteBalanceUB, 0, 1023, 256, On, Off, On, Auto, Once);
                Add(enUniFeature.WhiteBalanceVR, 0, 1023, 256, On).StateOwner = ub;
                Add(enUniFeature.UF_FEATURE_COLOR_HUE, 0, 0, 0, Off, Off, On);
                Add(enUniFeature.UF_FEATURE_COLOR_SATURATION, 0, 200, 100, Off, Off, On);
                Add(enUniFeature.UF_FEATURE_COLOR_CORRECTION, 0, 0, 0, Off, Off, On, Once);
            }
            if (m_config.IsCyMg)
            {
                Add(enUniFeature.enUCC_FEAT_CYVideoStampRT, 0, 1, 0, Off, Off, On);
                // CyMg white balance: one gain per sensor colour, one shared state.
                SimFeature gr = Add(enUniFeature.WhiteBalanceGr, 0, 1023, 256, On, Off, On, Auto, Once);
                Add(enUniFeature.WhiteBalanceMg, 0, 1023, 256, On).StateOwner = gr;
                Add(enUniFeature.WhiteBalanceCy, 0, 1023, 256, On).StateOwner = gr;
                Add(enUniFeature.WhiteBalanceYe, 0, 1023, 256, On).StateOwner = gr;
            }
        }

        private SimFeature Feature(enUniFeature id)
        {
            SimFeature feature;
            if (!m_features.TryGetValue(id, out feature))
                throw Refuse(UniReturnCode.NotAvailable, "feature " + id + " not available");
            return feature;
        }

        private uint FeatureValue(enUniFeature id, uint fallback)
        {
            SimFeature feature;
            return m_features.TryGetValue(id, out feature) ? feature.Value : fallback;
        }

        private bool FeatureOn(enUniFeature id)
        {
            SimFeature feature;
            return m_features.TryGetValue(id, out feature) && feature.State != enUniFeatureState.UF_FTR_STATE_OFF;
        }

        private void ResetFeatures()
        {
            foreach (SimFeature feature in m_features.Values)
                feature.Reset();
            m_colorMatrix = new ColorCorrectionMatrix();
            m_hue = 0;
            m_lutActivated = false;
        }

        #region Auto functions

        /// <summary>Mean of the green (or grey) channel in 8-bit units for the current settings.</summary>
        private double MeanLevel8(int channel)
        {
            ushort[] table = BuildLevelTable(channel);
            double sum = 0;
            foreach (ushort v in table)
                sum += v;
            return sum / table.Length * 255.0 / ((1 << (int)m_config.Depth) - 1);
        }

        /// <summary>One step of the auto functions that are in AUTO or ONCE; damped unless converging.</summary>
        private void RunAutoFunctions(bool once)
        {
            // Auto shutter, gain and white balance are imitated by stepping the stored values
            // toward the target grey level measured on the computed level tables, where a real
            // camera adjusts them from its own images. Example in AUTO: a target of 128 and a mean
            // of 64 give ratio 2 and step √2, so shutter 10000 becomes 14142 if the limits allow.
            // The step left over is then about 1, so gain stays; when the shutter is clamped, the
            // rest of the step goes to gain in dB.
            double target = FeatureValue(enUniFeature.tiTargetGreyLevel, 128);
            SimFeature shutter = m_features[enUniFeature.eUNI_ID_SHUTTER];
            SimFeature gain = m_features[enUniFeature.tiGain];
            bool autoShutter = IsAuto(shutter, once), autoGain = IsAuto(gain, once);
            if (autoShutter || autoGain)
            {
                for (int i = 0; i < (once ? 8 : 1); i++)
                {
                    double ratio = target / Math.Max(1.0, MeanLevel8(1));
                    double step = once ? ratio : Math.Sqrt(ratio);
                    if (autoShutter)
                    {
                        uint low = Math.Max(shutter.Min, FeatureValue(enUniFeature.FID_AutoFunctionShutterLowerLimit, shutter.Min));
                        uint high = Math.Min(shutter.Max, FeatureValue(enUniFeature.FID_AutoFunctionShutterUpperLimit, shutter.Max));
                        double wanted = shutter.Value * step;
                        shutter.Value = (uint)Math.Max(low, Math.Min(Math.Max(low, high), wanted));
                        step = wanted / Math.Max(1u, shutter.Value);
                    }
                    if (autoGain)
                    {
                        double db = gain.Value + 20 * Math.Log10(step);
                        gain.Value = (uint)Math.Max(gain.Min, Math.Min(gain.Max, Math.Round(db)));
                    }
                }
            }

            SimFeature ub;
            if (m_features.TryGetValue(enUniFeature.WhiteBalanceUB, out ub) && IsAuto(ub, once))
            {
                SimFeature vr = m_features[enUniFeature.WhiteBalanceVR];
                for (int i = 0; i < (once ? 4 : 1); i++)
                {
                    double green = Math.Max(1.0, MeanLevel8(1));
                    ub.Value = Clamp(ub, ub.Value * green / Math.Max(1.0, MeanLevel8(2)));
                    vr.Value = Clamp(vr, vr.Value * green / Math.Max(1.0, MeanLevel8(0)));
                }
            }

            SimFeature gr;
            if (m_features.TryGetValue(enUniFeature.WhiteBalanceGr, out gr) && IsAuto(gr, once))
            {
                // CyMg gains come from the simulated channel means before balance, in one pass
                // even for ONCE; each is set so its colour's mean matches green times the Gr gain,
                // e.g. Gr 256, G mean 120 and Cy mean 100 give a Cy gain of 307.
                double green = gr.Value * MeanCyMg(1);
                m_features[enUniFeature.WhiteBalanceCy].Value = Clamp(gr, green / MeanCyMg(3));
                m_features[enUniFeature.WhiteBalanceYe].Value = Clamp(gr, green / MeanCyMg(4));
                m_features[enUniFeature.WhiteBalanceMg].Value = Clamp(gr, green / MeanCyMg(5));
            }
        }

        /// <summary>Mean 8-bit level of a CyMg sensor colour (1 = G, 3 = Cy, 4 = Ye, 5 = Mg) before white balance.</summary>
        private double MeanCyMg(int color)
        {
            double r = MeanLevel8(0), g = MeanLevel8(1), b = MeanLevel8(2);
            return Math.Max(1.0, color == 1 ? g : color == 3 ? (g + b) / 2 : color == 4 ? (r + g) / 2 : (r + b) / 2);
        }

        private static bool IsAuto(SimFeature feature, bool once)
        {
            return feature.State == (once ? enUniFeatureState.UF_FTR_STATE_ONCE : enUniFeatureState.UF_FTR_STATE_AUTO);
        }

        private static uint Clamp(SimFeature feature, double value)
        {
            return (uint)Math.Max(feature.Min, Math.Min(feature.Max, Math.Round(value)));
        }

        #endregion
    }
}
