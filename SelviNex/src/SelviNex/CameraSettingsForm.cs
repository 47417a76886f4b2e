/*
 * Shows one camera's settings as ten pages in a feature tab control, with a toolbar link to the
 * image form and an OK/Cancel panel that is used only when the form runs modally. The constructor
 * builds the controls and adds each page, all built on the same camera. It then hides the dialog
 * panel and the link, and passes the form to a location handler keyed by camera and form type.
 * ShowDialog turns the buttons on before the modal loop starts. OnShown and OnFormClosed keep the
 * Closed flag current, and a lost camera closes the form on its own thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LorbeVia;

namespace SelviNex
{
    /// <summary>
    /// The camera settings window: the settings pages in a feature tab control, a link to the
    /// image form and, in dialog mode, OK and Cancel.
    /// </summary>
    internal class CameraSettingsForm : Form, ICameraFormBase
    {
        #region Public Events

        /// <summary>
        /// Raised only by the toolbar link click, always with FormType.ImageForm; with no handler
        /// attached, the click does nothing.
        /// </summary>
        public event FormLinkClickedEventHandler OnFormLinkClicked;

        #endregion

        #region Public Properties (ICameraFormBase properties implementation)

        public Camera Camera
        {
            get { return m_camera; }
        }

        public Form Form
        {
            get { return this; }
        }

        public FormType FormType
        {
            get { return FormType.SettingsForm; }
        }

        public bool ShowAllowed
        {
            // Always true, so the settings form may be shown as a secondary form at any time.
            get { return true; }
        }

        public bool Closed
        {
            get { return m_closed; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A link can be enabled only to the image form.
        /// </summary>
        public void EnableFormLink(FormType formType, bool enable)
        {
            // Enabling accepts only ImageForm and throws for anything else, even None. Disabling
            // also accepts None, which the constructor uses to hide the toolbar before any link
            // exists.
            if (enable)
            {
                if (formType != FormType.ImageForm)
                {
                    throw new Exception("It is not allowed to link to other form types than FormType.ImageForm.");
                }
                m_toolStrip.Visible = true;
            }
            else
            {
                switch (formType)
                {
                    case FormType.None:
                    case FormType.ImageForm:
                        m_toolStrip.Visible = false;
                        break;
                    default:
                        throw new Exception("It is not allowed to remove a link to other form types than FormType.ImageForm.");
                }
            }
        }

        /// <summary>
        /// This hides Form.ShowDialog, so OK and Cancel are shown only in dialog mode.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            // base.ShowDialog blocks until the dialog closes, so the buttons must be enabled and
            // the panel shown first.
            this.PrepareModalDialog(true);
            return base.ShowDialog();
        }

        void ICameraFormBase.Show()
        {
            base.Show();
        }

        void ICameraFormBase.Hide()
        {
            // Binds to the inherited Control.Hide, not to this method, because an explicit
            // interface member can be reached only through the interface; the same holds for Close
            // below.
            this.Hide();
        }

        void ICameraFormBase.Close()
        {
            this.Close();
        }

        /// <summary>
        /// Called from outside the UI thread; the form closes on its own thread.
        /// </summary>
        public void OnCameraLost()
        {
            // BeginInvoke queues Close on the form's thread and returns at once, so the calling
            // thread does not wait for the form to close.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(this.Close));
            }
            else
            {
                this.Close();
            }
        }

        #endregion

        #region Private fields

        private Camera m_camera;
        /// <summary>
        /// True until the form is first shown, and again after it has closed.
        /// </summary>
        private bool m_closed = true;
        /// <summary>
        /// Built in the constructor with the registry hive and a key name derived from this camera
        /// and FormType.SettingsForm.
        /// </summary>
        private FormLocationHandler m_formLocationHandler;

        private FeatureTabControl m_featureTabControl;
        private ToolStrip m_toolStrip;
        private ToolStripButton m_btnImage;
        private FlowLayoutPanel m_dialogPanel;
        private Button m_btnOk;
        private Button m_btnCancel;

        #endregion

        /// <summary>
        /// The pages are built with the camera; each page's Image is its selector icon.
        /// </summary>
        internal CameraSettingsForm(Camera camera)
        {
            // Stored before anything else, since the title and every page read it.
            m_camera = camera;

            this.InitializeComponent();
            this.Text = m_camera.FullName;

            // Tab order follows this array. Index 0, the format page, is selected below and is the
            // page re-enabled in dialog mode.
            CameraPageBase[] pages = {
                new SettingsFormatPage(m_camera),
                new SettingsExposurePage(m_camera),
                new SettingsColorPage(m_camera),
                new SettingsAutofunctionPage(m_camera),
                new SettingsLUTPage(m_camera),
                new SettingsProcessingPage(m_camera),
                new SettingsTriggerPage(m_camera),
                new SettingsTransportPage(m_camera),
                new SettingsProfilePage(m_camera),
                new SettingsRegisterPage(m_camera)
            };
            foreach (CameraPageBase page in pages)
            {
                // The page fills the content panel, which scrolls down to the page's MinimumSize.
                page.Dock = DockStyle.Fill;
                // The cast uses 'as', so an Image that is not a Bitmap passes null instead of
                // throwing.
                m_featureTabControl.AddPage(page, page.Image as Bitmap);
            }
            m_featureTabControl.SelectedPage = 0;
            // Showing the first page gives it a window, and Mono's modal loop disables every other
            // form that has one when ShowDialog starts; in dialog mode it is enabled again.
            this.Shown += delegate { if (this.Modal) pages[0].Enabled = !m_camera.ReadOnly; };

            // The form starts in modeless mode, with the buttons disabled and the panel hidden.
            this.PrepareModalDialog(false);
            // None with false hides the toolbar until a caller enables the image link.
            this.EnableFormLink(FormType.None, false);

            this.m_formLocationHandler = new FormLocationHandler(RegistryHelper.Hive, RegistryHelper.GetCameraFormsSettingsKeyName(m_camera, this.FormType));
            this.m_formLocationHandler.HandleForm(this);
        }

        #region GUI events

        protected override void OnShown(EventArgs e)
        {
            // Set before base.OnShown raises Shown, so Shown handlers, including the one added in
            // the constructor, already see Closed as false.
            m_closed = false;
            base.OnShown(e);
        }

        /// <summary>
        /// Closed is set before the FormClosed handlers run, so the form manager sees it.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            m_closed = true;
            base.OnFormClosed(e);
        }

        private void OnImageLinkClicked(object sender, EventArgs e)
        {
            // The event args carry the toolbar button and its click args, so handlers can reach
            // the original click.
            if (OnFormLinkClicked != null)
            {
                FormLinkClickedEventArgs args = new FormLinkClickedEventArgs(FormType.ImageForm);
                args.InnerSender = sender;
                args.InnerEventArgs = e;
                OnFormLinkClicked(this, args);
            }
        }

        #endregion

        #region privates

        private void PrepareModalDialog(bool modal)
        {
            // Hiding the bottom-docked panel gives its height to the Fill-docked tab control.
            this.m_btnOk.Enabled = modal;
            this.m_btnCancel.Enabled = modal;
            this.m_dialogPanel.Visible = modal;
        }

        /// <summary>
        /// Controls are added in the order tab control, dialog panel, toolbar. WinForms docks the
        /// last-added control first, so the toolbar takes the top, the panel the bottom, and the
        /// tab control fills what is left. Because the panel flows right to left, Cancel, added
        /// first, sits rightmost with OK to its left.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_featureTabControl = new FeatureTabControl();
            this.m_toolStrip = new ToolStrip();
            this.m_btnImage = new ToolStripButton();
            this.m_dialogPanel = new FlowLayoutPanel();
            this.m_btnOk = new Button();
            this.m_btnCancel = new Button();
            this.m_toolStrip.SuspendLayout();
            this.m_dialogPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_featureTabControl
            // 
            this.m_featureTabControl.Dock = DockStyle.Fill;
            this.m_featureTabControl.Name = "m_featureTabControl";
            this.m_featureTabControl.TabIndex = 0;
            // 
            // m_toolStrip
            // 
            this.m_toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.m_toolStrip.Items.Add(this.m_btnImage);
            this.m_toolStrip.Name = "m_toolStrip";
            // 
            // m_btnImage
            // 
            this.m_btnImage.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.m_btnImage.Name = "m_btnImage";
            this.m_btnImage.Text = "Live &image";
            this.m_btnImage.ToolTipText = "Show the live image window";
            this.m_btnImage.Click += new EventHandler(this.OnImageLinkClicked);
            // 
            // m_btnOk
            // 
            this.m_btnOk.DialogResult = DialogResult.OK;
            this.m_btnOk.Margin = new Padding(10, 8, 10, 8);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new Size(75, 23);
            this.m_btnOk.TabIndex = 1;
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = DialogResult.Cancel;
            this.m_btnCancel.Margin = new Padding(10, 8, 10, 8);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new Size(75, 23);
            this.m_btnCancel.TabIndex = 2;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_dialogPanel
            // 
            this.m_dialogPanel.AutoSize = true;
            this.m_dialogPanel.Controls.Add(this.m_btnCancel);
            this.m_dialogPanel.Controls.Add(this.m_btnOk);
            this.m_dialogPanel.Dock = DockStyle.Bottom;
            this.m_dialogPanel.FlowDirection = FlowDirection.RightToLeft;
            this.m_dialogPanel.Name = "m_dialogPanel";
            // 
            // CameraSettingsForm
            // 
            this.AcceptButton = this.m_btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new Size(900, 560);
            this.Controls.Add(this.m_featureTabControl);
            this.Controls.Add(this.m_dialogPanel);
            this.Controls.Add(this.m_toolStrip);
            this.MinimumSize = new Size(400, 300);
            this.Name = "CameraSettingsForm";
            this.m_toolStrip.ResumeLayout(false);
            this.m_toolStrip.PerformLayout();
            this.m_dialogPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
