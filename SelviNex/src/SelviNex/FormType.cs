using System;

namespace SelviNex
{
    /// <summary>
    /// The camera forms SelviNexler can show. Used as flags for the enabled forms and as a single
    /// value for the primary form; the name also keys each form's registry settings.
    /// </summary>
    [Flags]
    public enum FormType
    {
        None = 0,
        ImageForm = 1,
        SettingsForm = 2
    }
}
