// Stands in for Outlook's object model (Microsoft.Office.Interop.Outlook). Outlook is the host
// program and is not on these machines: this keeps its folders, contacts and inspectors in memory,
// and reads the Exchange Global Address List, with each entry's busy times, from a text file.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olAppointmentItem,
        olContactItem
    }

    public enum OlDefaultFolders
    {
        olFolderContacts
    }

    public enum OlRecipientSelectors
    {
        olShowToCcBcc
    }

    public class Application
    {
        private NameSpace session;
        private Inspectors inspectors = new Inspectors();
        private Explorer explorer = new Explorer();

        /// <summary>
        /// An Outlook whose Global Address List is the named file: one line a room or person,
        /// "display name; SMTP address; busy spans", the spans "yyyy-MM-dd HH:mm-HH:mm" separated by
        /// commas.
        /// </summary>
        public Application(string addressListFile)
        {
            session = new NameSpace(AddressList.Load(addressListFile));
        }

        public NameSpace Session
        {
            get { return session; }
        }

        public Inspectors Inspectors
        {
            get { return inspectors; }
        }

        /// <summary>
        /// MAPI is the only namespace.
        /// </summary>
        public NameSpace GetNamespace(string Type)
        {
            return session;
        }

        public object CreateItem(OlItemType ItemType)
        {
            if (ItemType == OlItemType.olContactItem)
                return new ContactItem(session);
            return new AppointmentItem(session);
        }

        public Inspector ActiveInspector()
        {
            return inspectors.Active;
        }

        public Explorer ActiveExplorer()
        {
            return explorer;
        }
    }

    public class Explorer
    {
        private Microsoft.Office.Core.CommandBars commandBars = new Microsoft.Office.Core.CommandBars();

        public Microsoft.Office.Core.CommandBars CommandBars
        {
            get { return commandBars; }
        }
    }

    public class NameSpace
    {
        private Folder contacts = new Folder("Contacts");
        private AddressList globalAddressList;

        internal NameSpace(AddressList globalAddressList)
        {
            this.globalAddressList = globalAddressList;
        }

        /// <summary>
        /// Contacts is the only default folder.
        /// </summary>
        public Folder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            return contacts;
        }

        /// <summary>
        /// Throws, as Outlook does without an Exchange connection, when the file named no entry.
        /// </summary>
        public AddressList GetGlobalAddressList()
        {
            if (globalAddressList.AddressEntries.Count == 0)
                throw new COMException("The Global Address List could not be found.");
            return globalAddressList;
        }

        public Recipient CreateRecipient(string RecipientName)
        {
            return new Recipient(globalAddressList, RecipientName);
        }

        public SelectNamesDialog GetSelectNamesDialog()
        {
            return new SelectNamesDialog(globalAddressList);
        }
    }

    public class AppointmentItem
    {
        private Recipients recipients;

        internal AppointmentItem(NameSpace session)
        {
            recipients = new Recipients(session.CreateRecipient);
        }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public Recipients Recipients
        {
            get { return recipients; }
        }
    }

    /// <summary>
    /// Outlook's Select Names dialog, asked on the console: one line for each of the To, Cc and
    /// Bcc boxes, prompted with its label, names separated by ";".
    /// </summary>
    public class SelectNamesDialog
    {
        private Recipients recipients;

        internal SelectNamesDialog(AddressList globalAddressList)
        {
            recipients = new Recipients(name => new Recipient(globalAddressList, name));
        }

        public string Caption { get; set; }

        public OlRecipientSelectors NumberOfRecipientSelectors { get; set; }

        public string ToLabel { get; set; }

        public string CcLabel { get; set; }

        public string BccLabel { get; set; }

        public Recipients Recipients
        {
            get { return recipients; }
        }

        public bool Display()
        {
            Console.WriteLine(Caption);
            string[] labels = { ToLabel, CcLabel, BccLabel };
            for (int box = 0; box < labels.Length; box++)
            {
                Console.Write(labels[box] + ": ");
                string line = Console.ReadLine();
                if (line == null)
                    break;
                foreach (string name in line.Split(';'))
                {
                    if (name.Trim() != "")
                        recipients.Add(name.Trim()).Type = box + 1;
                }
            }
            return true;
        }
    }
}
