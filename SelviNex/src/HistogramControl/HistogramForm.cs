using System.Windows.Forms;

/// @file
/// @brief Contains the form for the histograms.


namespace HistogramControl
{
    /// @brief Form for the camera histogram
    public class HistogramForm : System.Windows.Forms.Form
    {
        /// @brief Container for child controls.
        private System.ComponentModel.IContainer components;
		/// @brief Represents the histogram.
        private HistogramControl m_histogramControl;
        
        /// @brief Standard constructor
        /// @param  registryKeyName Name for the registry key
        public HistogramForm(string registryKeyName) 
        {
            // Creates the histogram control, so the getter returns a non-null control after
            // construction unless null is assigned later.
            InitializeComponent();
        }

        /// @brief The histogram control getter/setter.
        public HistogramControl HistogramControl
        {
            get
            {
                return m_histogramControl;
            }

            set
            {
                m_histogramControl = value;
            }
        }

        /// @brief Overridden Dispose() method, for cleaning up.
        ///
        /// @param  disposing   If true, called manually. Otherwise, called by garbage collector.
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it can still be null here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Runs in both cases; the base form disposes its child controls, including the
            // histogram control.
            base.Dispose(disposing);
        }

        /// @brief Initialize the form and layout the child controls.
        private void InitializeComponent() 
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistogramForm));
            this.m_histogramControl  = new HistogramControl();
            this.SuspendLayout();
            // 
            // m_histogramControl 
            // 
            this.m_histogramControl.ContinuousMode = false;
            this.m_histogramControl.DebayerMethod = MiviRio.DebayerMethod.E_DBM_NONE;
            this.m_histogramControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_histogramControl.FormatInfo = null;
            this.m_histogramControl.Location = new System.Drawing.Point(0, 0);
            this.m_histogramControl.MinimumSize = new System.Drawing.Size(362, 399);
            this.m_histogramControl.Name = "m_histogramControl";
            this.m_histogramControl.Size = new System.Drawing.Size(597, 419);
            this.m_histogramControl.TabIndex = 0;
            this.m_histogramControl.ViewOrigin = ((System.Drawing.PointF)(resources.GetObject("m_histogramControl.ViewOrigin")));
            this.m_histogramControl.ViewSize = new System.Drawing.SizeF(0F, 0F);
            this.m_histogramControl.ZoomX = 1F;
            this.m_histogramControl.ZoomY = 1F;
            // 
            // HistogramForm 
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = false;
            this.ClientSize = new System.Drawing.Size(597, 419);
            this.Controls.Add(this.m_histogramControl);
            this.Name = "HistogramForm";
            this.ShowIcon = false;
            this.Text = "Histogram";
            this.ResumeLayout(false);
        }
    }
}
