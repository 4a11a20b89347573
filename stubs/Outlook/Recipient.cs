// Stands in for Outlook's object model: the Global Address List, read from a text file, and
// recipients resolved against it, with each entry's free/busy time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Outlook
{
    public class AddressList
    {
        private AddressEntries addressEntries = new AddressEntries();

        public AddressEntries AddressEntries
        {
            get { return addressEntries; }
        }

        /// <summary>
        /// One line a room or person: "display name; SMTP address; busy spans", each span
        /// "yyyy-MM-dd HH:mm-HH:mm", the spans separated by commas. Blank lines are skipped.
        /// </summary>
        internal static AddressList Load(string file)
        {
            AddressList list = new AddressList();
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Trim() == "")
                    continue;
                string[] fields = line.Split(new[] { ';' }, 3);
                if (fields.Length < 2)
                    throw new FormatException("An address list line needs a name and an address: " + line);
                AddressEntry entry = new AddressEntry(fields[0].Trim(), fields[1].Trim());
                if (fields.Length == 3)
                {
                    foreach (string span in fields[2].Split(','))
                    {
                        if (span.Trim() != "")
                            entry.AddBusySpan(span.Trim());
                    }
                }
                list.addressEntries.entries.Add(entry);
            }
            return list;
        }
    }

    public class AddressEntries : IEnumerable
    {
        internal List<AddressEntry> entries = new List<AddressEntry>();

        public int Count
        {
            get { return entries.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return entries.GetEnumerator();
        }
    }

    public class AddressEntry
    {
        private List<KeyValuePair<DateTime, DateTime>> busy = new List<KeyValuePair<DateTime, DateTime>>();

        internal AddressEntry(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public string Name { get; private set; }

        public string Address { get; private set; }

        internal void AddBusySpan(string span)
        {
            // "yyyy-MM-dd HH:mm-HH:mm"
            string[] times = span.Substring(11).Split('-');
            DateTime start = DateTime.ParseExact(span.Substring(0, 11) + times[0].Trim(), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            DateTime end = DateTime.ParseExact(span.Substring(0, 11) + times[1].Trim(), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            if (end <= start)
                throw new FormatException("A busy span ends before it starts: " + span);
            busy.Add(new KeyValuePair<DateTime, DateTime>(start, end));
        }

        /// <summary>
        /// 30 days from midnight of start's date, one character per minPerChar minutes: "1" where
        /// the entry is busy at any time of that slot, else "0".
        /// </summary>
        internal string FreeBusy(DateTime start, int minPerChar)
        {
            StringBuilder slots = new StringBuilder();
            DateTime from = start.Date;
            for (int slot = 0; slot < 30 * 24 * 60 / minPerChar; slot++)
            {
                DateTime slotStart = from.AddMinutes(slot * minPerChar);
                DateTime slotEnd = slotStart.AddMinutes(minPerChar);
                bool isBusy = busy.Exists(span => span.Key < slotEnd && span.Value > slotStart);
                slots.Append(isBusy ? '1' : '0');
            }
            return slots.ToString();
        }
    }

    public class Recipient
    {
        private AddressList globalAddressList;
        private AddressEntry addressEntry;

        internal Recipient(AddressList globalAddressList, string name)
        {
            this.globalAddressList = globalAddressList;
            Name = name;
            Type = 1;
        }

        public string Name { get; private set; }

        public string Address { get; private set; }

        /// <summary>
        /// 1 To, 2 Cc, 3 Bcc.
        /// </summary>
        public int Type { get; set; }

        public bool Resolved
        {
            get { return addressEntry != null; }
        }

        public AddressEntry AddressEntry
        {
            get { return addressEntry; }
        }

        /// <summary>
        /// Resolves the name against the address list's display names and SMTP addresses.
        /// </summary>
        public bool Resolve()
        {
            // Only an exact, case-insensitive match of a whole display name or SMTP address
            // resolves here, and the first match in file order wins. Outlook also resolves partial
            // names against the address book.
            foreach (AddressEntry entry in globalAddressList.AddressEntries)
            {
                if (string.Equals(entry.Name, Name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(entry.Address, Name, StringComparison.OrdinalIgnoreCase))
                {
                    addressEntry = entry;
                    Name = entry.Name;
                    Address = entry.Address;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The entry's calendar, "0" free and "1" busy (completeFormat false is the only format).
        /// </summary>
        public string FreeBusy(DateTime Start, int MinPerChar, bool CompleteFormat)
        {
            if (addressEntry == null)
                throw new COMException("The recipient " + Name + " is not resolved.");
            // CompleteFormat is ignored here, so the string only ever holds 0 and 1. Outlook,
            // given true, returns fuller codes for each slot, such as tentative and out of office.
            return addressEntry.FreeBusy(Start, MinPerChar);
        }
    }

    public class Recipients : IEnumerable
    {
        private List<Recipient> recipients = new List<Recipient>();
        private Func<string, Recipient> create;

        internal Recipients(Func<string, Recipient> create)
        {
            this.create = create;
        }

        public int Count
        {
            get { return recipients.Count; }
        }

        public Recipient Add(string Name)
        {
            Recipient recipient = create(Name);
            recipients.Add(recipient);
            return recipient;
        }

        /// <summary>
        /// True when every recipient resolves.
        /// </summary>
        public bool ResolveAll()
        {
            bool all = true;
            foreach (Recipient recipient in recipients)
            {
                if (!recipient.Resolved && !recipient.Resolve())
                    all = false;
            }
            return all;
        }

        public IEnumerator GetEnumerator()
        {
            return recipients.GetEnumerator();
        }
    }
}
