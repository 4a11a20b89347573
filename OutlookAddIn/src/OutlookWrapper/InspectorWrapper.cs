using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookAddin.OutlookWrapper
{
    /// <summary>
    /// Raised with the wrapper's Id when its inspector closes.
    /// </summary>
    public delegate void InspectorWrapperClosedEventHandler(Guid id);

    /// <summary>
    /// Follows one inspector that shows an appointment, and remembers the ribbon button last
    /// pressed in it and the room last picked for it.
    /// </summary>
    public class InspectorWrapper
    {
        private Guid id;
        private Outlook.Inspector inspector;
        private string lastButtonID;
        private string lastFullName;

        public event InspectorWrapperClosedEventHandler Closed;

        /// <summary>
        /// A wrapper for an inspector that shows an appointment; null for any other.
        /// </summary>
        public static InspectorWrapper GetWrapperFor(Outlook.Inspector inspector)
        {
            if (inspector.CurrentItem is Outlook.AppointmentItem)
            {
                return new InspectorWrapper(inspector);
            }
            return null;
        }

        private InspectorWrapper(Outlook.Inspector inspector)
        {
            this.id = Guid.NewGuid();
            this.inspector = inspector;
            ((Outlook.InspectorEvents_10_Event)this.inspector).Close += new Outlook.InspectorEvents_10_CloseEventHandler(Inspector_Close);
        }

        private void Inspector_Close()
        {
            // Lets go of the inspector before telling the add-in.
            ((Outlook.InspectorEvents_10_Event)this.inspector).Close -= new Outlook.InspectorEvents_10_CloseEventHandler(Inspector_Close);
            this.inspector = null;
            if (Closed != null)
            {
                Closed(this.id);
            }
        }

        public Guid Id
        {
            get { return this.id; }
        }

        public Outlook.Inspector Inspector
        {
            get { return this.inspector; }
        }

        public string LastButtonID
        {
            get { return this.lastButtonID; }
            set { this.lastButtonID = value; }
        }

        public string LastFullName
        {
            get { return this.lastFullName; }
            set { this.lastFullName = value; }
        }
    }
}
