using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Extensibility;
using OutlookAddIn;
using OutlookAddIn.BuyNow;
using Xunit;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace QuickRoom.Tests
{
    /// <summary>
    /// A ribbon control as Outlook hands it to a callback.
    /// </summary>
    public class RibbonControl : Office.IRibbonControl
    {
        public RibbonControl(string id, object context)
        {
            Id = id;
            Context = context;
        }

        public string Id { get; private set; }

        public object Context { get; private set; }
    }

    /// <summary>
    /// Answers the add-in's dialogs as a user would, from a timer that ticks in their modal loops:
    /// closes Buy Now, picks a room in FreeRoomForm and notes and closes each message box.
    /// </summary>
    public class DialogAnswerer : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer ticks through the message loop, so it keeps firing while a
        /// dialog's modal loop runs and blocks the test's own call.
        /// </summary>
        private Timer timer = new Timer();
        public List<string> Messages = new List<string>();
        public List<string> OfferedRooms = new List<string>();
        public int BuyNowShown;

        public DialogAnswerer()
        {
            timer.Interval = 50;
            timer.Tick += Answer;
            timer.Start();
        }

        private void Answer(object sender, EventArgs e)
        {
            // The open forms are copied to a list first, because closing a form while enumerating
            // Application.OpenForms would change the collection being enumerated.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form is BuyNowForm)
                {
                    // The count lets a test assert how often Buy Now appeared across all the
                    // clicks made while this answerer was alive.
                    BuyNowShown++;
                    form.Close();
                }
                else if (form is FreeRoomForm)
                {
                    // The offered names are recorded before the accept button is pressed. The room
                    // added is whichever one the dialog has selected, which the tests expect to be
                    // the first one listed.
                    ListBox rooms = (ListBox)form.Controls.Find("roomList", true)[0];
                    OfferedRooms.AddRange(rooms.Items.Cast<string>());
                    ((Button)form.AcceptButton).PerformClick();
                }
                else if (form.GetType().Name == "MessageBoxForm")
                {
                    // The message box is recognised by its type name. Its text is read from the
                    // private field msgbox_text when that field exists; otherwise the window title
                    // is recorded instead.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Messages.Add(text != null ? (string)text.GetValue(form) : form.Text);
                    form.Close();
                }
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }

    public class AddinTests : IDisposable
    {
        /// <summary>
        /// Board Room is busy from 9:00 to 10:00 and Lake Room from 10:30 to 11:00 on the test day.
        /// Garden Room and Alice Smith have no busy spans, so they are free all day.
        /// </summary>
        private const string Rooms =
            "Board Room; boardroom@example.com; 2026-12-15 09:00-10:00\n" +
            "Lake Room; lakeroom@example.com; 2026-12-15 10:30-11:00\n" +
            "Garden Room; gardenroom@example.com;\n" +
            "Alice Smith; alice@example.com;\n";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own temporary file and
        /// its own saved Console.In.
        /// </summary>
        private string roomsFile = Path.GetTempFileName();
        private TextReader console = Console.In;

        public AddinTests()
        {
            // Deletes any stored trial state, so the add-in starts as a new trial in every test.
            DataStoreTests.Reset();
        }

        public void Dispose()
        {
            Console.SetIn(console);
            File.Delete(roomsFile);
        }

        private Outlook.Application MakeOutlook(string rooms)
        {
            File.WriteAllText(roomsFile, rooms);
            return new Outlook.Application(roomsFile);
        }

        private static Addin Connect(Outlook.Application outlook)
        {
            Addin addin = new Addin();
            Array custom = new object[0];
            // ref needs a variable, hence the empty array declared above.
            addin.OnConnection(outlook, ext_ConnectMode.ext_cm_AfterStartup, null, ref custom);
            return addin;
        }

        private static Office.CommandBarControls MenuBar(Outlook.Application outlook)
        {
            return outlook.ActiveExplorer().CommandBars.ActiveMenuBar.Controls;
        }

        private static void Click(Outlook.Application outlook, string caption)
        {
            // Single() fails the test if the add-in added no popup or more than one, and likewise
            // if no button or more than one carries that caption.
            Office.CommandBarPopup popup = MenuBar(outlook).Cast<Office.CommandBarPopup>().Single();
            popup.Controls.Cast<Office.CommandBarButton>().Single(button => button.Caption == caption).Execute();
        }

        private static Outlook.Folder Contacts(Outlook.Application outlook)
        {
            return outlook.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts);
        }

        private static void AddToGroup(Outlook.Application outlook, string folder, params string[] names)
        {
            // Groups are subfolders of Contacts. The folder name is passed in by the caller, as
            // the "1QuickRoom" form the add-in uses for Group A.
            Outlook.Folder group = Contacts(outlook).Folders.Add(folder, Outlook.OlDefaultFolders.olFolderContacts);
            foreach (string name in names)
            {
                Outlook.ContactItem contact = (Outlook.ContactItem)outlook.CreateItem(Outlook.OlItemType.olContactItem);
                contact.FullName = name;
                contact.Email1Address = name.Replace(" ", "").ToLower() + "@example.com";
                contact.Move(group);
            }
        }

        /// <summary>
        /// An appointment on 2026-12-15 from start to end (in hours, 10.25 is 10:15), open and shown in an inspector.
        /// </summary>
        private static Outlook.Inspector OpenAppointment(Outlook.Application outlook, double startHour, double endHour)
        {
            Outlook.AppointmentItem appointment = (Outlook.AppointmentItem)outlook.CreateItem(Outlook.OlItemType.olAppointmentItem);
            appointment.Start = new DateTime(2026, 12, 15).AddHours(startHour);
            appointment.End = new DateTime(2026, 12, 15).AddHours(endHour);
            Outlook.Inspector inspector = outlook.Inspectors.Add(appointment);
            inspector.Display();
            return inspector;
        }

        private static List<string> RecipientNames(Outlook.Inspector inspector)
        {
            Outlook.Recipients recipients = ((Outlook.AppointmentItem)inspector.CurrentItem).Recipients;
            // Each recipient shows as, for example, "True Garden Room": whether it resolved, then
            // its name.
            return recipients.Cast<Outlook.Recipient>().Select(recipient => recipient.Resolved + " " + recipient.Name).ToList();
        }

        [Fact]
        public void ConnectAddsTheMenuAndDisconnectRemovesIt()
        {
            Outlook.Application outlook = MakeOutlook(Rooms);
            Addin addin = Connect(outlook);

            Office.CommandBarPopup popup = MenuBar(outlook).Cast<Office.CommandBarPopup>().Single();
            Assert.Equal("QuickRoom2", popup.Caption);
            Assert.Equal(new[] { "Add Resources", "Manage Groups" },
                popup.Controls.Cast<Office.CommandBarButton>().Select(button => button.Caption));

            Array custom = new object[0];
            addin.OnDisconnection(ext_DisconnectMode.ext_dm_UserClosed, ref custom);
            // After disconnecting, the menu bar is empty again, so the add-in removed the popup it
            // had added.
            Assert.Equal(0, MenuBar(outlook).Count);
        }

        [Fact]
        public void AddResourcesPutsTheChosenNamesIntoTheGroups()
        {
            Outlook.Application outlook = MakeOutlook(Rooms);
            Connect(outlook);
            using (DialogAnswerer answerer = new DialogAnswerer())
            {
                // One input line is read per group, for Groups A, B and C. Three blank lines
                // create no group folders at all.
                Console.SetIn(new StringReader("\n\n\n"));
                Click(outlook, "Add Resources");
                Assert.Equal(0, Contacts(outlook).Folders.Count);

                // Names on one line are separated by ";" and may be a display name in any case or
                // an SMTP address. Each resolves to the entry's display name, so "board room"
                // becomes "Board Room" in Group A.
                Console.SetIn(new StringReader("board room; Lake Room\ngardenroom@example.com\nAlice Smith\n"));
                Click(outlook, "Add Resources");
                // The two clicks together showed the Buy Now dialog twice, while the product is
                // still a trial.
                Assert.Equal(2, answerer.BuyNowShown);
            }

            var groups = Contacts(outlook).Folders.Cast<Outlook.Folder>().Select(folder => folder.Name + "=" + folder.Description + ":" +
                string.Join(",", folder.Items.Cast<Outlook.ContactItem>().Select(contact => contact.FullName + "<" + contact.Email1Address + ">")));
            Assert.Equal(new[] {
                "1QuickRoom=Group A:Board Room<boardroom@example.com>,Lake Room<lakeroom@example.com>",
                "2QuickRoom=Group B:Garden Room<gardenroom@example.com>",
                "3QuickRoom=Group C:Alice Smith<alice@example.com>" }, groups);
            // The contacts sit only in the group subfolders; none is left in Contacts itself.
            Assert.Equal(0, Contacts(outlook).Items.Count);
        }

        [Fact]
        public void RibbonGivesItsXmlAndTheGroupLabels()
        {
            Outlook.Application outlook = MakeOutlook(Rooms);
            Addin addin = Connect(outlook);
            Office.IRibbonExtensibility ribbon = addin;

            string xml = ribbon.GetCustomUI("Microsoft.Outlook.Appointment");
            Assert.Contains("id=\"GroupA\"", xml);
            Assert.Contains("onAction=\"OnQuickRoomRibbonClick\"", xml);
            // Ribbons other than the appointment one get an empty string, so nothing is added to
            // them.
            Assert.Equal("", ribbon.GetCustomUI("Microsoft.Outlook.Mail.Read"));

            // A group folder's description becomes its button label. Group B has no folder, so it
            // keeps its default label.
            Contacts(outlook).Folders.Add("1QuickRoom", Outlook.OlDefaultFolders.olFolderContacts).Description = "Big Rooms";
            Assert.Equal("Big Rooms", addin.OnGetLabel(new RibbonControl("GroupA", null)));
            Assert.Equal("Group B", addin.OnGetLabel(new RibbonControl("GroupB", null)));
        }

        [Fact]
        public void GroupButtonOffersOnlyRoomsFreeOverTheMeetingAndAddsThePick()
        {
            Outlook.Application outlook = MakeOutlook(Rooms);
            Addin addin = Connect(outlook);
            AddToGroup(outlook, "1QuickRoom", "Board Room", "Lake Room", "Garden Room");
            // Over 9:00 to 11:00, Board Room (busy 9:00 to 10:00) and Lake Room (busy 10:30 to
            // 11:00) both overlap the meeting. Only Garden Room is offered.
            Outlook.Inspector inspector = OpenAppointment(outlook, 9, 11);

            using (DialogAnswerer answerer = new DialogAnswerer())
            {
                addin.OnQuickRoomRibbonClick(new RibbonControl("GroupA", inspector));
                Assert.Equal(new[] { "Garden Room" }, answerer.OfferedRooms);
            }
            Assert.Equal(new[] { "True Garden Room" }, RecipientNames(inspector));
            inspector.Close();

            // 10:15-10:45 reaches into Lake Room's busy half hour from 10:30.
            inspector = OpenAppointment(outlook, 10.25, 10.75);
            using (DialogAnswerer answerer = new DialogAnswerer())
            {
                addin.OnQuickRoomRibbonClick(new RibbonControl("GroupA", inspector));
                Assert.Equal(new[] { "Board Room", "Garden Room" }, answerer.OfferedRooms);
            }
            inspector.Close();
        }

        [Fact]
        public void SearchAllGoesOnToGroupBWhenGroupAHasNoFreeRoom()
        {
            Outlook.Application outlook = MakeOutlook(Rooms);
            Addin addin = Connect(outlook);
            // Board Room, the only room in Group A, is busy for the whole of the 9:00 to 10:00
            // meeting. The AllGroups search therefore finds nothing in A and moves on to Group B.
            AddToGroup(outlook, "1QuickRoom", "Board Room");
            AddToGroup(outlook, "2QuickRoom", "Lake Room", "Garden Room");
            Outlook.Inspector inspector = OpenAppointment(outlook, 9, 10);

            using (DialogAnswerer answerer = new DialogAnswerer())
            {
                addin.OnQuickRoomRibbonClick(new RibbonControl("AllGroups", inspector));
                // Lake Room's busy half hour starts at 10:30, after this meeting ends, so both
                // rooms of Group B are free. The first one is added.
                Assert.Equal(new[] { "Lake Room", "Garden Room" }, answerer.OfferedRooms);
            }
            Assert.Equal(new[] { "True Lake Room" }, RecipientNames(inspector));
            inspector.Close();
        }

        [Fact]
        public void AClickThatCannotSearchShowsItsMessageAndAddsNobody()
        {
            // An empty address list, and no group folders are created.
            Outlook.Application outlook = MakeOutlook("");
            Addin addin = Connect(outlook);
            // An inspector whose item is a contact rather than an appointment.
            Outlook.Inspector contact = outlook.Inspectors.Add(outlook.CreateItem(Outlook.OlItemType.olContactItem));
            Outlook.Inspector inspector = OpenAppointment(outlook, 9, 10);

            using (DialogAnswerer answerer = new DialogAnswerer())
            {
                addin.OnQuickRoomRibbonClick(new RibbonControl("GroupA", contact));
                addin.OnQuickRoomRibbonClick(new RibbonControl("GroupA", inspector));
                // Each click shows one message and the test records it. Neither click adds a
                // recipient to the appointment.
                Assert.Equal(new[] { "Internal QuickRoom error.", "Could not access Exchange Global Address Book. Are you online?" }, answerer.Messages);
            }
            Assert.Empty(RecipientNames(inspector));
            inspector.Close();
        }
    }
}
