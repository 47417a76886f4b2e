/*
 * Restores a form's saved position and size from a registry subkey and writes them back when the
 * form closes. A constructor fixes the hive and subkey name, by default Software\<application
 * name>\Forms. HandleForm then reads X, Y, Width and Height, fits them to the union of all screen
 * working areas, applies them, and hooks FormClosing. The closing handler writes the same four
 * values under the same subkey, so both sides must agree on value names. HandleForm should run
 * before the form is shown, since a manual start position only affects the first display.
 */
namespace LorbeVia
{
    using System;
    using System.Reflection;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;

    public class FormLocationHandler : IDisposable
    {
        private bool m_isDisposed = false;
        private Form m_form;
        private RegistryKey m_hive;
        private string m_regKeyName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hive">
        /// The hive the registry key is stored under, such as
        /// Registry.CurrentUser.
        /// </param>
        /// <param name="regKeyName">
        /// Name of the registry key the data will be contained in. Pass an
        /// empty string here for storing it directly under the hive. The key will be created for you, if it doesn't exist.
        /// </param>
        public FormLocationHandler(RegistryKey hive, string regKeyName)
        {
            this.m_hive = hive;
            this.m_regKeyName = regKeyName;
        }

        public FormLocationHandler(RegistryKey hive)
            :
            this(hive, FormLocationHandler.GetDefaultRegistryKeyName()) {
        }

        ~FormLocationHandler()
        {
            this.Dispose(false);
        }

        public void HandleForm(Form form)
        {
            this.m_form = form;

            // Read in form position
            RegistryKey regKey = this.m_hive.OpenSubKey(this.m_regKeyName);
            if (regKey != null) {

                // Determine total working area
                Rectangle totalWorkingArea = new Rectangle();
                foreach (Screen screen in Screen.AllScreens) {
                    totalWorkingArea = Rectangle.Union(totalWorkingArea,
                        screen.WorkingArea);
                }

                // Read in registry values
                try {
                    // A missing value reads as null, which Convert.ToInt32 turns into 0. A
                    // non-numeric value throws and is caught below, leaving the form untouched
                    // because nothing has been assigned yet.
                    int x = Convert.ToInt32(regKey.GetValue("X"));
                    int y = Convert.ToInt32(regKey.GetValue("Y"));
                    int width = Convert.ToInt32(regKey.GetValue("Width"));
                    int height = Convert.ToInt32(regKey.GetValue("Height"));

                    // Make window fit the totalWorkingArea
                    if (totalWorkingArea.Height < height) {
                        height = totalWorkingArea.Height;
                    }
                    if (totalWorkingArea.Width < width) {
                        width = totalWorkingArea.Width;
                    }
                    if (totalWorkingArea.X > x) {
                        x = totalWorkingArea.X;
                    }
                    if (totalWorkingArea.Y > y) {
                        y = totalWorkingArea.Y;
                    }
                    if (x + width > totalWorkingArea.Right) {
                        x = totalWorkingArea.Right - width;
                    }
                    if (y + height > totalWorkingArea.Bottom) {
                        y = totalWorkingArea.Bottom - height;
                    }

                    // Assign things to the form
                    form.StartPosition = FormStartPosition.Manual;
                    form.Location = new Point(x, y);
                    // A zero width or height, as from a missing value, keeps the form's designed
                    // size.
                    if (width > 0) {
                        form.Width = width;
                    }
                    if (height > 0) {
                        form.Height = height;
                    }

                } catch (SystemException) {
                }
            }

            form.FormClosing +=
                new FormClosingEventHandler(this.OnFormClosing);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            Form form = (Form)sender;
            // Only the normal state is saved, so maximized or minimized bounds never overwrite the
            // restored layout.
            if (form.WindowState == FormWindowState.Normal) {

                // Save window position and size
                RegistryKey regKey = this.m_hive.CreateSubKey(
                    this.m_regKeyName);
                regKey.SetValue("X", Int32.MaxValue); // make sure the position is initialized correctly in development environment
                regKey.SetValue("X", form.Location.X);
                regKey.SetValue("Y", form.Location.Y);
                regKey.SetValue("Width", form.Width);
                regKey.SetValue("Height", form.Height);
            }
        }

        private static string GetDefaultRegistryKeyName()
        {
            // For company Comp and product Prod this yields Software\Comp_Prod\Forms.
            return @"Software\" + FormLocationHandler.GetApplicationName() +
                @"\Forms";
        }

        private static string GetApplicationName()
        {
            // Company and product names are used only when both are non-empty. Otherwise the name
            // falls back to the entry point's namespace, or to its type name when the namespace is
            // null.
            string comp = Application.CompanyName;
            string prod = Application.ProductName;
            if (comp != null && comp != "" && prod != null && prod != "") {
                return comp + "_" + prod;
            }
            Assembly a =
                System.Reflection.Assembly.GetEntryAssembly();
            if (a == null) {
                a = System.Reflection.Assembly.GetExecutingAssembly();
            }
            if (a != null) {
                Type type = a.EntryPoint.ReflectedType;
                if (type.Namespace != null) {
                    return type.Namespace;
                }
                return type.FullName;
            }
            throw new ApplicationException("unable to get application name");
        }

        private void Dispose(bool disposing)
        {
            if (!this.m_isDisposed) {
                this.m_isDisposed = true;
            }
        }
    }
}
