//----------------------------------------------------------------------------
/// \file FormLinkClickedEventArgs.cs
///
/// \brief This file contains the class FormLinkClickedEventArgs.
///
/// This is the FormLinkClickedEventArgs class, it's part of the SelviNex project.
//----------------------------------------------------------------------------

using System;

namespace SelviNex
{
    /// <summary>
    /// Form Link Clicked Event Args
    /// </summary>
    internal class FormLinkClickedEventArgs : EventArgs
    {
        /// <summary>
        /// The destination is fixed at construction. The inner sender and args are optional and may
        /// stay null, carrying the event that triggered the link.
        /// </summary>
        private FormType m_destinationFormType;
        private object m_innerSender;
        private EventArgs m_innerEventArgs;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="destinationFormType"></param>
        public FormLinkClickedEventArgs(FormType destinationFormType)
        {
            m_destinationFormType = destinationFormType;
        }

        /// <summary>
        /// Destination Form type
        /// </summary>
        public FormType DestinationFormType
        {
            get
            {
                return m_destinationFormType;
            }
        }

        /// <summary>
        /// Inner Sender
        /// </summary>
        public object InnerSender
        {
            get
            {
                return m_innerSender;
            }
            // Set after construction by whoever forwards the original event, so readers should
            // allow for null.
            set
            {
                m_innerSender = value;
            }
        }

        /// <summary>
        /// Inner Event Args
        /// </summary>
        public EventArgs InnerEventArgs
        {
            get
            {
                return m_innerEventArgs;
            }
            set
            {
                m_innerEventArgs = value;
            }
        }

    }
}
