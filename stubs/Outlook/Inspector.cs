// Stands in for Outlook's object model: inspectors, the windows that show one item each. Display()
// shows a plain window titled after the item, since Outlook's inspector window is the one in front
// when an add-in's ribbon buttons are pressed.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
    public delegate void InspectorEvents_10_CloseEventHandler();

    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_CloseEventHandler Close;
    }

    public class Inspector : InspectorEvents_10_Event
    {
        private Inspectors inspectors;
        private object currentItem;
        private Form window;
        private InspectorEvents_10_CloseEventHandler closed;

        internal Inspector(Inspectors inspectors, object item)
        {
            this.inspectors = inspectors;
            currentItem = item;
        }

        public object CurrentItem
        {
            get { return currentItem; }
        }

        event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close
        {
            add { closed += value; }
            remove { closed -= value; }
        }

        public void Display()
        {
            AppointmentItem appointment = currentItem as AppointmentItem;
            window = new Form();
            window.Text = appointment != null ? "Appointment " + appointment.Start.ToString("yyyy-MM-dd HH:mm") : currentItem.GetType().Name;
            window.Show();
        }

        public void Close()
        {
            if (window != null)
                window.Dispose();
            window = null;
            inspectors.open.Remove(this);
            if (closed != null)
                closed();
        }
    }

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public class Inspectors
    {
        internal List<Inspector> open = new List<Inspector>();

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        /// <summary>
        /// Opens an inspector on the item and raises NewInspector.
        /// </summary>
        public Inspector Add(object Item)
        {
            Inspector inspector = new Inspector(this, Item);
            open.Add(inspector);
            if (NewInspector != null)
                NewInspector(inspector);
            return inspector;
        }

        /// <summary>
        /// The inspector opened last and not closed, or null.
        /// </summary>
        internal Inspector Active
        {
            get { return open.Count > 0 ? open[open.Count - 1] : null; }
        }
    }
}
