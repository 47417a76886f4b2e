using System;
using System.Windows.Forms;

namespace SelviNex
{
    internal delegate void FormLinkClickedEventHandler(ICameraFormBase sender, FormLinkClickedEventArgs e);

    /// <summary>
    /// A camera form managed by the FormManager.
    /// </summary>
    internal interface ICameraFormBase : IDisposable
    {
        event FormLinkClickedEventHandler OnFormLinkClicked;

        /// <summary>
        /// The form itself.
        /// </summary>
        Form Form { get; }

        FormType FormType { get; }

        /// <summary>
        /// False while the form must not be shown as a secondary form.
        /// </summary>
        bool ShowAllowed { get; }

        /// <summary>
        /// True until the form is first shown and again once it has closed.
        /// </summary>
        bool Closed { get; }

        /// <summary>
        /// Shows or removes the link to the form of the given type.
        /// </summary>
        void EnableFormLink(FormType formType, bool enable);

        DialogResult ShowDialog();
        void Show();
        void Hide();
        void Close();

        /// <summary>
        /// Called from the SDK thread when the camera has gone.
        /// </summary>
        void OnCameraLost();
    }
}
