// The example host: plays Outlook's part, and no more, for the add-in on the Outlook stand-in.
// It loads the add-in as Outlook does after start-up and takes typed commands, one a line.
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Extensibility;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    /// <summary>
    /// Main connects the add-in to an Outlook object model built from the rooms file, then reads
    /// console commands until quit or end of input, handing each to a helper and printing any
    /// exception instead of stopping. The helpers share static state: OpenAppointment opens an
    /// inspector and loads the add-in's appointment ribbon XML into ribbon, which Press then
    /// searches for the button to fire, so press needs an earlier appointment and close needs an
    /// open inspector. Ribbon callbacks named in that XML are called by reflection through
    /// Callback, with RibbonControl and RibbonUI as their arguments.
    /// </summary>
    class RibbonControl : Office.IRibbonControl
    {
        /// <summary>
        /// Context carries the inspector, as IRibbonControl.Context does for an inspector's ribbon,
        /// so callbacks can reach the open appointment.
        /// </summary>
        public RibbonControl(string id, object context)
        {
            Id = id;
            Context = context;
        }

        public string Id { get; private set; }

        public object Context { get; private set; }
    }

    /// <summary>
    /// Has no members of its own; it is only handed to the ribbon's onLoad callback.
    /// </summary>
    class RibbonUI : Office.IRibbonUI
    {
    }

    static class Program
    {
        /// <summary>
        /// The appointment words are a date and start and end times in exactly these formats, which
        /// OpenAppointment parses.
        /// </summary>
        const string Usage = "commands: click <caption> | appointment <yyyy-MM-dd> <HH:mm> <HH:mm> | press <control id> | contacts | close | quit";

        static Outlook.Application outlook;
        /// <summary>
        /// Created when the class initializes, before Main checks its arguments.
        /// </summary>
        static OutlookAddIn.Addin addin = new OutlookAddIn.Addin();
        static Outlook.Inspector inspector;
        static XmlDocument ribbon;

        [STAThread]
        static int Main(string[] args)
        {
            // Exits with 2 unless exactly one argument, the rooms file, is given.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: OutlookHost <rooms file>");
                return 2;
            }
            outlook = new Outlook.Application(args[0]);
            // The same empty array is passed by reference to every IDTExtensibility2 call.
            Array custom = new object[0];
            addin.OnConnection(outlook, ext_ConnectMode.ext_cm_AfterStartup, null, ref custom);
            Console.WriteLine("QuickRoom2 loaded. " + Usage);

            string line;
            // At end of input the loop ends and Main returns 0 without OnBeginShutdown or
            // OnDisconnection; only quit calls them.
            while ((line = Console.ReadLine()) != null)
            {
                // Splits into at most two pieces, so "click A B" gives the command "click" and the
                // caption "A B" with its space kept.
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                string argument = words.Length > 1 ? words[1].Trim() : "";
                try
                {
                    switch (words[0])
                    {
                        // A blank or all-space line trims to an empty command and is ignored.
                        case "":
                            break;
                        case "click":
                            ClickMenuButton(argument);
                            break;
                        case "appointment":
                            OpenAppointment(argument);
                            break;
                        case "press":
                            Press(argument);
                            break;
                        case "contacts":
                            PrintContacts();
                            break;
                        // With no open appointment, inspector is null, so this throws and the
                        // catch below reports it.
                        case "close":
                            inspector.Close();
                            inspector = null;
                            break;
                        case "quit":
                            // OnBeginShutdown comes before OnDisconnection, as when Outlook
                            // closes.
                            addin.OnBeginShutdown(ref custom);
                            addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
                            return 0;
                        default:
                            Console.WriteLine(Usage);
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Callback calls the add-in by reflection, so the add-in's own exception
                    // arrives wrapped in TargetInvocationException; it is unwrapped so that its
                    // type and message are printed.
                    if (e is TargetInvocationException && e.InnerException != null)
                        e = e.InnerException;
                    Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
                }
                // Lets Windows Forms handle the messages queued while the command ran, before the
                // next line is read.
                Application.DoEvents();
            }
            return 0;
        }

        /// <summary>
        /// Looks only one level into each popup on the active menu bar and runs the first button
        /// whose caption matches exactly, case included; Execute acts, as in Office, like a user
        /// clicking the button.
        /// </summary>
        static void ClickMenuButton(string caption)
        {
            foreach (Office.CommandBarControl control in outlook.ActiveExplorer().CommandBars.ActiveMenuBar.Controls)
            {
                Office.CommandBarPopup popup = control as Office.CommandBarPopup;
                if (popup == null)
                    continue;
                foreach (Office.CommandBarControl item in popup.Controls)
                {
                    if (item.Caption == caption && item is Office.CommandBarButton)
                    {
                        ((Office.CommandBarButton)item).Execute();
                        return;
                    }
                }
            }
            Console.WriteLine("no menu button " + caption);
        }

        /// <summary>
        /// Opens a new appointment in an inspector, then shows the add-in's ribbon buttons for it.
        /// </summary>
        static void OpenAppointment(string when)
        {
            // Expects a date, a start time and an end time, so "<date> 09:00 10:30" gives Start
            // 09:00 and End 10:30 on that day; extra spaces are dropped, fewer than three words
            // throws IndexOutOfRangeException and a wrong format FormatException, both reported by
            // Main.
            string[] parts = when.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Outlook.AppointmentItem appointment = (Outlook.AppointmentItem)outlook.CreateItem(Outlook.OlItemType.olAppointmentItem);
            appointment.Start = DateTime.ParseExact(parts[0] + " " + parts[1], "yyyy-MM-dd HH:mm", null);
            appointment.End = DateTime.ParseExact(parts[0] + " " + parts[2], "yyyy-MM-dd HH:mm", null);
            inspector = outlook.Inspectors.Add(appointment);
            inspector.Display();
            Application.DoEvents();

            ribbon = new XmlDocument();
            // Asks for the ribbon of an appointment inspector by Outlook's ribbon ID; the XML
            // stays in ribbon for Press, replacing that of any earlier appointment.
            ribbon.LoadXml(((Office.IRibbonExtensibility)addin).GetCustomUI("Microsoft.Outlook.Appointment"));
            // GetAttribute gives an empty string for a missing attribute, so no onLoad means no
            // call.
            string onLoad = ribbon.DocumentElement.GetAttribute("onLoad");
            if (onLoad != "")
                Callback(onLoad, new RibbonUI());
            // Only button elements in the root's own namespace are listed.
            foreach (XmlElement button in ribbon.GetElementsByTagName("button", ribbon.DocumentElement.NamespaceURI))
            {
                string label = button.GetAttribute("label");
                // A getLabel callback, given this button's id and the inspector, overrides the
                // static label.
                if (button.GetAttribute("getLabel") != "")
                    label = (string)Callback(button.GetAttribute("getLabel"), new RibbonControl(button.GetAttribute("id"), inspector));
                Console.WriteLine("button " + button.GetAttribute("id") + ": " + label);
            }
        }

        /// <summary>
        /// Calls the pressed control's onAction callback, then prints the appointment's recipients.
        /// </summary>
        static void Press(string id)
        {
            XmlElement pressed = null;
            if (ribbon != null)
            {
                // There is no break, so with duplicate ids the last matching button wins.
                foreach (XmlElement button in ribbon.GetElementsByTagName("button", ribbon.DocumentElement.NamespaceURI))
                {
                    if (button.GetAttribute("id") == id)
                        pressed = button;
                }
            }
            // Also reached before any appointment was opened, while ribbon is still null.
            if (pressed == null)
            {
                Console.WriteLine("no ribbon button " + id);
                return;
            }
            // onAction gets the same kind of RibbonControl as getLabel; the appointment's
            // recipients are listed afterwards, unresolved ones marked.
            Callback(pressed.GetAttribute("onAction"), new RibbonControl(id, inspector));
            // After close, inspector is null and this line throws, which Main reports.
            foreach (Outlook.Recipient recipient in ((Outlook.AppointmentItem)inspector.CurrentItem).Recipients)
            {
                Console.WriteLine("recipient " + recipient.Name + " <" + recipient.Address + ">" + (recipient.Resolved ? "" : " (unresolved)"));
            }
        }

        static object Callback(string name, object argument)
        {
            // Resolves the callback name as a public method of the add-in's class and passes the
            // single argument; a name with no such method makes GetMethod return null, so Invoke
            // throws NullReferenceException.
            return addin.GetType().GetMethod(name).Invoke(addin, new[] { argument });
        }

        static void PrintContacts()
        {
            // Prints only the subfolders of Contacts and their items, not items kept in Contacts
            // itself; an item that is not a ContactItem makes the inner loop's cast throw.
            Outlook.Folder contacts = outlook.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts);
            foreach (Outlook.Folder folder in contacts.Folders)
            {
                Console.WriteLine(folder.Name + " (" + folder.Description + ")");
                foreach (Outlook.ContactItem contact in folder.Items)
                {
                    Console.WriteLine("  " + contact.FullName + " <" + contact.Email1Address + "> " + contact.JobTitle);
                }
            }
        }
    }
}
