/*
 * Outlook add-in that lets the user keep rooms and resources as contacts in three subfolders of
 * the default Contacts folder, and then pick a free one for the meeting open in an appointment
 * window. OnToolbarButtonClick fills those folders from the address-book picker. The appointment
 * ribbon gets its button labels from OnGetLabel and routes clicks to OnQuickRoomRibbonClick, which
 * calls findFreeRoom for one folder or for the three folders in turn. findFreeRoom checks each
 * contact's free/busy string in 30-minute slots over the meeting span and asks the user to choose
 * among the free ones; the chosen room is added as a meeting recipient. Each click handler first
 * reads the product state from the data store and may show the buy dialog. A per-window
 * InspectorWrapper, kept in a dictionary, carries the last button and the last chosen room between
 * clicks.
 */
using System;
using System.Globalization; //for parsing date going from FreeBusy string in 30-minute increments
using System.Collections.Generic; //Dictionary
using Office = Microsoft.Office.Core;
using Extensibility;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook; //  missing Using causes object to be of type Interface instead of Sub-Type
using Ellelin.ClientStorage;
using OutlookAddIn.BuyNow;

namespace OutlookAddIn
{
    /// <summary>
    /// The object for implementing an Add-in.
    /// The Connect class is the default entry point for the Add-in.
    /// </summary>
    [ProgId("Ellelin.OutlookAddIn.Connect")]
    [Guid("e38a0800-c5ca-4eed-9b66-e5366adfb607")]
    public partial class Addin : Extensibility.IDTExtensibility2, Office.IRibbonExtensibility
    {
        //class level variables
        private Outlook.Application applicationObject;
        /// <summary>
        /// The add-in object the host passes to OnConnection; it is kept as given.
        /// </summary>
        private object addInInstance;
        private Office.CommandBarButton toolbarButtonRoomAdd;
        private Office.CommandBarButton toolbarButtonManageResources;
        private Office.CommandBarPopup popup;
        /// <summary>
        /// Asked for the product state at the start of each click handler; after every buy dialog
        /// it is handed the replacement form through DataStoreFactory.
        /// </summary>
        private Ellelin.ClientStorage.DataStore datastore;
        /// <summary>
        /// Shown modally by the click handlers while the state is Trial or ExpiredTrial, so it must
        /// already exist before such a click; after each showing it is replaced by a new instance.
        /// </summary>
        private OutlookAddIn.BuyNow.BuyNowForm buyMe;

        /// <summary>
        /// Subfolder names looked up with Folders[name] under the default Contacts folder in every
        /// handler, and used as names when OnToolbarButtonClick creates the folders; renaming a
        /// constant means existing folders are no longer found.
        /// </summary>
        private const string QuickRoom1 = "1QuickRoom";
        private const string QuickRoom2 = "2QuickRoom";
        private const string QuickRoom3 = "3QuickRoom";
        /// <summary>
        /// Fallback labels, used when a folder's Description is blank or cannot be read; they are
        /// also written into new folders and into folders with a blank Description.
        /// </summary>
        private const string QuickRoom1Label = "Group A";
        private const string QuickRoom2Label = "Group B";
        private const string QuickRoom3Label = "Group C";
        /// <summary>
        /// Only QuickRoomButtonTag and QuickRoomPopupCaption are read here: the first as the
        /// caption of findFreeRoom's error boxes, the second as the caption of most other message
        /// boxes.
        /// </summary>
        private const string QuickRoomButtonCaption = "Add Resources";
        private const string QuickRoomButtonTag = "QuickRoom";
        private const string QuickRoomButtonNameGroupsCaption = "Manage Groups";
        private const string QuickRoomButtonNameGroupsTag = "ManageGroups";
        private const string QuickRoomPopupTag = "QuickPopUp";
        private const string QuickRoomPopupCaption = "QuickRoom2";
        /// <summary>
        /// Shown just before the buy dialog when the state is ExpiredTrial.
        /// </summary>
        private const string WAITMSG = "Your trial period has exprired. The license fee is nominal.";

        //4 Mar 2012  --  framework to support other WINDOWS
        private Outlook.Inspectors inspectorList;
        /// <summary>
        /// Maps each wrapper's Id to its wrapper. WrapInspector adds entries, the wrapper's Closed
        /// event removes them, and getWrapperFromInspector scans the values to find the window
        /// where a ribbon button was clicked.
        /// </summary>
        private Dictionary<Guid, OutlookAddin.OutlookWrapper.InspectorWrapper> wrappedInspectorList = new Dictionary<Guid, OutlookAddin.OutlookWrapper.InspectorWrapper>();

        /**************************************************************************************************************
         * OnConnection is called when the Office Application (Outlook in the case) starts  
         * or when an add-in is intalled while Outlook is already running on the computer
         **************************************************************************************************************/
        /// <summary>
        /// Implements the OnConnection method of the IDTExtensibility2 interface.
        /// Receives notification that the Add-in is being loaded.
        /// </summary>
        /// <param name='application'>Root object of the host application.</param>
        /// <param name='connectMode'>Describes how the Add-in is being loaded.</param>
        /// <param name='addInInst'>Object representing this Add-in.</param>
        /// <param name="custom"></param>
        /// <seealso class='IDTExtensibility2' />
        public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
        {
            // The cast throws if the host is not Outlook, so the add-in cannot load in another
            // Office application.
            applicationObject = (Outlook.Application)application;
            addInInstance = addInInst;

            // At startup the host itself calls OnStartupComplete. For any other connect mode
            // (loaded while Outlook is already running) it is called here, so the startup work
            // still runs.
            if (connectMode != Extensibility.ext_ConnectMode.ext_cm_Startup)
            {
                OnStartupComplete(ref custom);
            }
        }

        /// <summary>
        /// Implements the OnDisconnection method of the IDTExtensibility2 interface.
        /// Receives notification that the Add-in is being unloaded.
        /// </summary>
        /// <param name='disconnectMode'>Describes how the Add-in is being unloaded.</param>
        /// <param name="custom"></param>
        /// <seealso class='IDTExtensibility2' />
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
            // On host shutdown the host calls OnBeginShutdown itself. When only the add-in is
            // unloaded it is called here, so the shutdown work runs in both cases.
            if (disconnectMode != Extensibility.ext_DisconnectMode.ext_dm_HostShutdown)
            {
                OnBeginShutdown(ref custom);
            }

            // Drops the application reference after shutdown work, so nothing after this point can
            // reach Outlook through it.
            applicationObject = null;
        }

        #region Framework to support other Windows: 4 Mar 2012.

        /// <summary>
        /// Wraps one inspector window and tracks it. GetWrapperFor may return null, and only
        /// non-null wrappers are stored. The indexer assignment replaces an entry with the same Id
        /// instead of throwing as Add would.
        /// </summary>
        private void WrapInspector(Microsoft.Office.Interop.Outlook.Inspector inspector)
        {
            OutlookAddin.OutlookWrapper.InspectorWrapper wrapper;
            wrapper = OutlookAddin.OutlookWrapper.InspectorWrapper.GetWrapperFor(inspector);
            if (wrapper != null)
            {
                // The Closed handler is attached before the wrapper is stored. Without it,
                // wrappers of closed windows would stay in the dictionary and could still be
                // matched.
                wrapper.Closed += new OutlookAddin.OutlookWrapper.InspectorWrapperClosedEventHandler(wrapper_Closed);
                this.wrappedInspectorList[wrapper.Id] = wrapper;
            }
        }

        private void wrapper_Closed(Guid id)
        {
            // Dictionary.Remove on an Id that is not present just returns false.
            this.wrappedInspectorList.Remove(id);
        }
        #endregion

        /// <summary>
        /// Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
        /// Receives notification that the collection of Add-ins has changed.
        /// </summary>
        /// <param name="custom">Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnAddInsUpdate(ref System.Array custom)
        {
        }
        /// <summary>
        /// Manage Groups handler: the same product-state gate as the other handlers, then the
        /// groups window opens modally over the current foreground window.
        /// </summary>
        private void OnToolbarManageResourcesClick(Office.CommandBarButton cmdBarbutton, ref bool cancel)
        {
            #region check license status
            if (this.datastore.GetProductState == ProductState.ExpiredTrial)
            {
                MessageBox.Show(WAITMSG);
            }
            // An ExpiredTrial state shows the expiry message and then the buy dialog. A Trial state
            // shows only the buy dialog. In both cases the action then carries on.
            if (this.datastore.GetProductState == ProductState.Trial || this.datastore.GetProductState == ProductState.ExpiredTrial)
            {
                this.buyMe.ShowDialog();
                // The shown form is released and collected, and a fresh one is created and passed
                // to DataStoreFactory, so the store and the next dialog use the same instance.
                this.buyMe = null;
                GC.Collect();
                this.buyMe = new OutlookAddIn.BuyNow.BuyNowForm();
                this.datastore.DataStoreFactory(this.buyMe);
            }
            #endregion
            GC.Collect();  // IMPORTANT: force garbage collection to prevent ACCESS denied and lurking old versions
            // GroupsControl receives the application object. WindowInteropHelper is a WPF helper,
            // so it is a WPF window whose Win32 owner can be set.
            GroupsControl manageGroups = new GroupsControl(applicationObject); 
            System.Windows.Interop.WindowInteropHelper windowHelper = new System.Windows.Interop.WindowInteropHelper(manageGroups);
            // FAILURE to set a parent Window will eliminate the Taskbar representation 
            windowHelper.Owner = (IntPtr)GetForegroundWindow();
            // Blocks until the groups window closes.
            manageGroups.ShowDialog();
        }

        #region Button Click Events
        /// <summary>
        /// Add Resources handler: opens the address-book picker with its To, Cc and Bcc boxes
        /// relabelled as the three groups, then copies each picked entry into a contact in the
        /// matching group folder.
        /// </summary>
        private void OnToolbarButtonClick(Office.CommandBarButton cmdBarbutton, ref bool cancel)
        {
            // A folder variable left null means its lookup failed; after the user has picked
            // someone, that null triggers creation of the folder.
            Outlook.Folder quickroomfolder1 = null;
            Outlook.Folder quickroomfolder2 = null;
            Outlook.Folder quickroomfolder3 = null;
            Outlook.ContactItem newcontact = null;

            #region check license status
            // Product-state gate, identical to the one in OnToolbarManageResourcesClick.
            if (this.datastore.GetProductState == ProductState.ExpiredTrial)
            {
                MessageBox.Show(WAITMSG);
            }
            if (this.datastore.GetProductState == ProductState.Trial || this.datastore.GetProductState == ProductState.ExpiredTrial)
            {
                this.buyMe.ShowDialog();
                this.buyMe = null;
                GC.Collect();
                this.buyMe = new OutlookAddIn.BuyNow.BuyNowForm();
                this.datastore.DataStoreFactory(this.buyMe);
            }
            #endregion

            // Picker from the session; its three recipient boxes stand for the three groups.
            Outlook.SelectNamesDialog selDlg =
                this.applicationObject.Session.GetSelectNamesDialog();
            selDlg.Caption = "Select Rooms or Resources";
            // olShowToCcBcc shows all three boxes, so each group gets its own box.
            selDlg.NumberOfRecipientSelectors =
                Outlook.OlRecipientSelectors.olShowToCcBcc;

            // The MAPI namespace gives the default Contacts folder, which is the parent of all
            // three group folders.
            Outlook.NameSpace ns = this.applicationObject.GetNamespace("mapi");

            // The default Contacts folder acts as the parent of the group folders.
            Outlook.Folder maincontactfolder =
                    ns.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts) as Outlook.Folder;

            #region Rename Outlook Selection Window
            try
            {
                // Folders[name] throws when the subfolder is missing; the catch then falls back to
                // the default label and leaves the variable null. If the folder is found but
                // reading its Description throws, the variable is already set, so the folder is
                // not recreated later.
                quickroomfolder1 = maincontactfolder.Folders[QuickRoom1] as Outlook.Folder;

                if (quickroomfolder1.Description.Trim() != "")
                {
                    selDlg.ToLabel = quickroomfolder1.Description;
                }
                else
                {
                    selDlg.ToLabel = QuickRoom1Label;
                    // A blank Description is filled in, so OnGetLabel and later pickers show the
                    // same name.
                    quickroomfolder1.Description = QuickRoom1Label;
                }
            }
            catch
            {
                selDlg.ToLabel = QuickRoom1Label;
            }
            try
            {
                quickroomfolder2 = maincontactfolder.Folders[QuickRoom2] as Outlook.Folder;

                if (quickroomfolder2.Description.Trim() != "")
                {
                    selDlg.CcLabel = quickroomfolder2.Description;
                }
                else
                {
                    selDlg.CcLabel = QuickRoom2Label;
                    quickroomfolder2.Description = QuickRoom2Label;
                }
            }
            catch
            {
                selDlg.CcLabel = QuickRoom2Label;
            }
            try
            {
                quickroomfolder3 = maincontactfolder.Folders[QuickRoom3] as Outlook.Folder;

                if (quickroomfolder3.Description.Trim() != "")
                {
                    selDlg.BccLabel = quickroomfolder3.Description;
                }
                else
                {
                    selDlg.BccLabel = QuickRoom3Label;
                    quickroomfolder3.Description = QuickRoom3Label;
                }
            }
            catch
            {
                selDlg.BccLabel = QuickRoom3Label;
            }
            #endregion

            // Display is modal; the selections are read from Recipients after it returns.
            selDlg.Display();

            Outlook.Recipients recips = selDlg.Recipients;
            // With no one picked, nothing is created or moved.
            if (recips.Count > 0)
            {
                #region create missing QuickRoom folders
                // Folders are only created when there is something to put in them. The folder is
                // looked up again by name to get it as an Outlook.Folder.
                if (quickroomfolder1 == null)
                {
                    maincontactfolder.Folders.Add(QuickRoom1, Outlook.OlDefaultFolders.olFolderContacts);
                    quickroomfolder1 = maincontactfolder.Folders[QuickRoom1] as Outlook.Folder;
                    // New folders get the default label as Description, as the dialog labels do
                    // when the Description is blank.
                    quickroomfolder1.Description = QuickRoom1Label;
                }
                if (quickroomfolder2 == null)
                {
                    maincontactfolder.Folders.Add(QuickRoom2, Outlook.OlDefaultFolders.olFolderContacts);
                    quickroomfolder2 = maincontactfolder.Folders[QuickRoom2] as Outlook.Folder;
                    quickroomfolder2.Description = QuickRoom2Label;
                }
                if (quickroomfolder3 == null)
                {
                    maincontactfolder.Folders.Add(QuickRoom3, Outlook.OlDefaultFolders.olFolderContacts);
                    quickroomfolder3 = maincontactfolder.Folders[QuickRoom3] as Outlook.Folder;
                    quickroomfolder3.Description = QuickRoom3Label;
                }
                #endregion

                // Each picked entry becomes its own contact. A failure for one entry shows a
                // message naming it and the loop moves on to the next.
                foreach (Outlook.Recipient rcp in recips)
                {
                    try
                    {
                        #region convert Recipient to Contact
                        try
                        {
                            // Resolve's result is not checked, so an entry that fails to resolve
                            // still carries on with whatever Address it holds.
                            if (!rcp.Resolved)
                            {
                                rcp.Resolve();
                            }
                            // Only the email address and full name are copied. findFreeRoom later
                            // builds a recipient from Email1Address and shows FullName in
                            // messages.
                            newcontact = applicationObject.CreateItem
                                (Outlook.OlItemType.olContactItem) as Outlook.ContactItem;

                            newcontact.Email1Address = rcp.Address;
                            newcontact.FullName = rcp.Name;
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("A selected room or resource [" +
                                rcp.Name + "] could not be converted from recipient to contact");
                            // Skips the save and move for this entry only.
                            continue;
                        }
                        #endregion
                        #region save Contact to default Contacts folder
                        try
                        {
                            // Save puts the contact in the default Contacts folder. If it fails, a
                            // message is shown and the move below is still attempted.
                            newcontact.Save();
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("A selected room or resource [" +
                                rcp.Name + "] could not be saved in local Contact folder.");
                        }
                        #endregion
                        #region add Contact to selected QuickRoom Contact directory from PickList
                        // Type records which box the entry was picked in: 1 for To, 2 for Cc, 3
                        // for Bcc. For example, an entry picked in the Cc box has Type 2 and goes
                        // to 2QuickRoom. Any other value goes to the third group.
                        switch (rcp.Type)
                        {
                            case 1:
                                newcontact.Move(quickroomfolder1);
                                break;
                            case 2:
                                newcontact.Move(quickroomfolder2);
                                break;
                            case 3:
                                newcontact.Move(quickroomfolder3);
                                break;
                            default:
                                newcontact.Move(quickroomfolder3);
                                break;
                        }
                        #endregion
                    }
                    catch (Exception)
                    {
                        // Catches failures from the move, which the inner blocks do not cover.
                        MessageBox.Show("A selected room or resource [" +
                            rcp.Name + "] could not be added to QuickRoom2");
                    }
                }
            }
        }
        /// <summary>
        /// Ribbon label callback. It maps control Id GroupA, GroupB or GroupC to a folder and
        /// fallback label, and returns the folder's non-blank Description, otherwise the fallback.
        /// For any other Id the fallback stays empty.
        /// </summary>
        public string OnGetLabel(Office.IRibbonControl control)
        {
            string defaultlabel = "";
            string folder = "";
            Outlook.Folder quickroomfolder = null;
            Outlook.NameSpace ns = this.applicationObject.GetNamespace("mapi");

            Outlook.Folder maincontactfolder =
                    ns.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts) as Outlook.Folder;
            switch (control.Id)
            {
                case "GroupA":
                    folder = QuickRoom1;
                    defaultlabel = QuickRoom1Label;
                    break;
                case "GroupB":
                    folder = QuickRoom2;
                    defaultlabel = QuickRoom2Label;
                    break;
                case "GroupC":
                    folder = QuickRoom3;
                    defaultlabel = QuickRoom3Label;
                    break;
            } 

            #region Rename Outlook Calendar Button
            try
            {
                quickroomfolder = maincontactfolder.Folders[folder] as Outlook.Folder;

                // Description is checked for null before Trim, so a null Description gives the
                // fallback instead of an exception.
                if (quickroomfolder.Description != null
                    && !quickroomfolder.Description.Trim().Equals(""))
                {
                    return quickroomfolder.Description.ToString();
                }
                else
                {
                    return defaultlabel;
                }
            }
            catch
            {
                // Any failure, including a missing folder, still yields the fallback label.
                return defaultlabel;
            }
            #endregion
        }
        #endregion

        #region IRibbonExtensibility Members
        /// <summary>
        /// Custom ribbon XML from resources is returned only for the appointment window. The empty
        /// string for every other ribbon ID adds nothing there.
        /// </summary>
        string Office.IRibbonExtensibility.GetCustomUI(string RibbonID)
        {
            if (RibbonID == "Microsoft.Outlook.Appointment")
            {
                return OutlookAddIn.Properties.Resources.Ribbon;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Linear scan with == on the Inspector values. It returns null when nothing matches, which
        /// OnQuickRoomRibbonClick treats as an error.
        /// </summary>
        private OutlookAddin.OutlookWrapper.InspectorWrapper getWrapperFromInspector(Microsoft.Office.Interop.Outlook.Inspector inspector)
        {
            foreach (KeyValuePair<Guid,OutlookAddin.OutlookWrapper.InspectorWrapper> keyGuidWrapper in this.wrappedInspectorList)
            {
                if (keyGuidWrapper.Value.Inspector == inspector)
                {
                    return keyGuidWrapper.Value;
                }
            }
            return null;
        }
        public void OnLoadRibbon(Office.IRibbonUI ribbon)
        {
        }
        #endregion

        #region        
        /// <summary>
        /// Ribbon click handler for the appointment window. It finds the window's wrapper, gates on
        /// product state, and searches one group or all three for a free room, then adds the chosen
        /// room to the appointment.
        /// </summary>
        public void OnQuickRoomRibbonClick(Office.IRibbonControl control)
        {

            Outlook.Recipient meetingrecipient = null;
            Outlook.AddressList addrList = null;
            string folder = string.Empty;
            bool isFirstTimeLock;
            // control.Context is the window that hosts the ribbon; the as-cast gives null for any
            // other kind of context.
            OutlookAddin.OutlookWrapper.InspectorWrapper wrapper = getWrapperFromInspector(control.Context as Microsoft.Office.Interop.Outlook.Inspector);
            if (wrapper != null)
            {
                // isFirstTimeLock is false only when the same button is clicked again in this
                // window; LastButtonID changes only when the button differs. For example, clicking
                // GroupA, GroupA, then GroupB gives true, false, true.
                if (control.Id == wrapper.LastButtonID)
                {
                    isFirstTimeLock = false;
                }
                else
                {
                    wrapper.LastButtonID = control.Id;
                    isFirstTimeLock = true;
                }
            }
            else
            {
                // Without a wrapper there is no meeting to add a room to, so the click ends here.
                MessageBox.Show("Internal QuickRoom error.", QuickRoomPopupCaption);
                return;
            }

            #region check license status
            // Product-state gate, identical to the other handlers.
            if (this.datastore.GetProductState == ProductState.ExpiredTrial)
            {
                MessageBox.Show(WAITMSG);
            }
            if (this.datastore.GetProductState == ProductState.Trial || this.datastore.GetProductState == ProductState.ExpiredTrial)
            {
                this.buyMe.ShowDialog();
                this.buyMe = null;
                GC.Collect();
                this.buyMe = new OutlookAddIn.BuyNow.BuyNowForm();
                this.datastore.DataStoreFactory(this.buyMe);
            }
            #endregion

            //Get your main default contact folder and main address folder
            Outlook.NameSpace ns = this.applicationObject.GetNamespace("mapi");
            // The item comes from the active inspector. Its Start and End give the time window to
            // search.
            Outlook.Inspector inspector = this.applicationObject.ActiveInspector();

            //meeting times
            Outlook.AppointmentItem currentAppointmentItem = inspector.CurrentItem as Outlook.AppointmentItem;

            Outlook.Folder maincontactfolder =
                    ns.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts) as Outlook.Folder;

            try
            {
                // GetGlobalAddressList throws when no global address list is reachable; the click
                // then ends with a message.
                addrList = ns.GetGlobalAddressList();
            }
            catch
            {
                MessageBox.Show("Could not access Exchange Global Address Book. Are you online?", QuickRoomPopupCaption);
                return;
            }
            // The address entries are passed to every findFreeRoom call.
            Outlook.AddressEntries gal = addrList.AddressEntries;

            // Any Id other than GroupA, GroupB or GroupC leaves folder empty and takes the
            // all-groups branch below.
            if (control.Id == "GroupA")
            {
                folder = QuickRoom1;
            }
            else if (control.Id == "GroupB")
            {
                folder = QuickRoom2;
            }
            else if (control.Id == "GroupC")
            {
                folder = QuickRoom3;
            }

            #region selected "Search One Folder" from ContextMenu
            // Single-group search: one findFreeRoom call on the mapped folder.
            if (control.Id == "GroupA" ||
                control.Id == "GroupB" ||
                control.Id == "GroupC")
            {
                #region find first room of QuickRoom1,QuickRoom2 or QuickRoom3 None chosen
                // A null result covers a missing or empty folder, no free room, or the user
                // choosing nothing. LastFullName is then cleared for this window.
                if ((meetingrecipient = findFreeRoom(maincontactfolder, gal, folder, currentAppointmentItem.Start, currentAppointmentItem.End, wrapper.LastFullName, isFirstTimeLock)) == null)
                {
                    wrapper.LastFullName = "";
                    MessageBox.Show("No free resource available or none selected.", QuickRoomPopupCaption);
                    return;
                }
                // Remembers the chosen room for the next click in this window.
                wrapper.LastFullName = meetingrecipient.Name;
                #endregion
                #region simple add an attendee to your appointment using the email as your parameter
                // The room is added by display name, and ResolveAll then resolves every recipient
                // of the meeting.
                currentAppointmentItem.Recipients.Add(meetingrecipient.Name);
                currentAppointmentItem.Recipients.ResolveAll();
                #endregion
            }
            #endregion
            #region selected "Search All Folders" from ContextMenu
            else
            #region start trying to find free room
            {
                #region find first room in PRIORITY 1 QuickRoom1, PRIORITY 2 QuickRoom2 or PRIORITY 3 QuickRoom3 FREE GAPS
                // All-groups search in priority order 1, 2, 3. The first group that returns a
                // recipient wins, and later groups are not searched. Each search shows its own
                // progress and choice dialogs, so dismissing the choice for group 1 moves on to
                // group 2.
                if ((meetingrecipient = findFreeRoom(maincontactfolder, gal, QuickRoom1, currentAppointmentItem.Start, currentAppointmentItem.End, wrapper.LastFullName, isFirstTimeLock)) == null)
                {
                    if ((meetingrecipient = findFreeRoom(maincontactfolder, gal, QuickRoom2, currentAppointmentItem.Start, currentAppointmentItem.End, wrapper.LastFullName, isFirstTimeLock)) == null)
                    {
                        if ((meetingrecipient = findFreeRoom(maincontactfolder, gal, QuickRoom3, currentAppointmentItem.Start, currentAppointmentItem.End, wrapper.LastFullName, isFirstTimeLock)) == null)
                        {
                            wrapper.LastFullName = "";
                            MessageBox.Show("No free resource available or none selected.", QuickRoomPopupCaption);
                            return;
                        }
                        else
                        {
                            wrapper.LastFullName = meetingrecipient.Name;
                            currentAppointmentItem.Recipients.Add(meetingrecipient.Name);
                            currentAppointmentItem.Recipients.ResolveAll();
                        }
                    }
                    else
                    {
                        wrapper.LastFullName = meetingrecipient.Name;
                        currentAppointmentItem.Recipients.Add(meetingrecipient.Name);
                        currentAppointmentItem.Recipients.ResolveAll();
                    }
                }
                else
                {
                    wrapper.LastFullName = meetingrecipient.Name;
                    currentAppointmentItem.Recipients.Add(meetingrecipient.Name);
                    currentAppointmentItem.Recipients.ResolveAll();
                }

                #endregion
            }
            #endregion
            #endregion
        }
        #endregion

        #region findFreeRoom 
        /// <summary>
        /// Returns the room the user picks among the free contacts of the roomtier folder, or null.
        /// It builds a recipient per contact, reads its 30-minute free/busy string, keeps the ones
        /// that are free across every slot of the meeting, and shows them in FreeRoomForm.
        /// </summary>
        private Outlook.Recipient findFreeRoom(Outlook.Folder maincontactfolder, Outlook.AddressEntries gal, string roomtier,
            DateTime meetingStartDateTime, DateTime meetingEndDateTime, string lastFullName, bool firstTimeFired)
        {
            // Set for each contact by the slot loop; reset to false after a free room is recorded.
            bool isRoomFree = true;
            Outlook.Folder quickroomfolder = null; //same object used if search all folders or search one folder
            Outlook.Items quickroomItems = null;
            Outlook.Recipient rcp_Email = null;
            int idxBusyStart = 0;
            
            // Contacts are listed in ascending JobTitle order, so that field sets the order of the
            // free-room list.
            string custSortField = "JobTitle";

            List<string> availableRooms = new List<string>();
            List<Outlook.Recipient> availableRecipients = new List<Outlook.Recipient>();

            #region Get QuickRoom folder <roomtier>
            try
            {
                // Folders[roomtier] throws when the folder does not exist; that case shows a
                // message and returns null.
                quickroomfolder = maincontactfolder.Folders[roomtier] as Outlook.Folder;
            }
            catch
            {
                MessageBox.Show("Could not find [" + roomtier + "] in your Contacts folder. Add rooms and resources first.", QuickRoomButtonTag);
                return null;
            }
            // An empty folder returns null without a message; the caller's message covers it.
            if (quickroomfolder.Items.Count == 0)
            {
                return null;
            }
            #endregion
            #region Sort QuickRoom folder <roomtier> by Custfield
            try
            {
                quickroomItems = quickroomfolder.Items;

                // false means ascending. quickroomItems is assigned before Sort, so an unsortable
                // field still leaves the items usable in their stored order.
                quickroomItems.Sort("[" + custSortField + "]", false);
            }
            catch
            {
                MessageBox.Show("Could not sort [" + roomtier + "]. QuickRoom will scan free resources in random order.", QuickRoomButtonTag);
            }
            #endregion
            #region Variables for checking FreeBusy query
            // Meeting length, used to work out how many 30-minute slots to check.
            TimeSpan difference = meetingEndDateTime.Subtract(meetingStartDateTime);

            IFormatProvider culture = new System.Globalization.CultureInfo("en-US");
            // Works out the slot index of the start time. Before 01:00 only minute/30 counts;
            // otherwise it is hour*2 plus minute/30. For example, 09:45 gives 18 + 1 = 19, the
            // 09:30 slot, and 00:40 gives 1.
            if (meetingStartDateTime.TimeOfDay < DateTime.ParseExact("01:00", "HH:mm", culture).TimeOfDay)
            {
                idxBusyStart = (int)Math.Truncate((double)meetingStartDateTime.Minute / 30);
            }
            else
            {
                idxBusyStart = meetingStartDateTime.Hour * 60 / 30;
                idxBusyStart += (int)Math.Truncate((double)meetingStartDateTime.Minute / 30);
            }
            #endregion

            // Sized to the item count; every contact advances it exactly once, whether it fails to
            // resolve or is checked.
            ProcessingForm ProgressWin = new ProcessingForm(quickroomItems.Count);

            // The foreground window handle, wrapped, becomes the owner of the progress window.
            ProgressWin.Show(new WindowWrapper((IntPtr)GetForegroundWindow()));
 
            try
            {
                // Every item is cast to ContactItem; an item of any other type raises an exception
                // after the finally closes the progress window.
                foreach (Outlook.ContactItem ctctitem in quickroomItems)
                {
                    string rowExtract;

                    // The stored email is resolved against the address book. A contact that does
                    // not resolve is reported, skipped and counted as busy.
                    rcp_Email = this.applicationObject.Session.CreateRecipient(ctctitem.Email1Address);

                    if (!rcp_Email.Resolve())
                    {
                        MessageBox.Show("[" + ctctitem.FullName + "] is not in the Global Address List. " +
                            "QuickRoom2 will continue searching, but you will need to edit or delete " + 
                            "this resource using the [Manage Resources] dialog.", QuickRoomPopupCaption);
                        isRoomFree = false;
                        rcp_Email = null;
                        ProgressWin.incrementProgress();
                        continue;
                    }

                    // The string starts at midnight of the start day, one character per 30-minute
                    // slot, and '0' means free. This is why idxBusyStart indexes it directly.
                    rowExtract = rcp_Email.FreeBusy(meetingStartDateTime, 30, false);
                    #region search one folder for free room
                    //Availability resolutions are every 30-minutes. Each character of the 30 equals specific half-hour
                    //listed against 24-hour clock going to following day (12:00AM), thus 48-half hours.  Ex. 00:00 -> 11:30PM
                    //The minutes into the first half hour count too, so a 09:45-10:15 meeting checks 09:30 and 10:00.
                    for (int idxBusy = idxBusyStart; idxBusy < (idxBusyStart + (int)Math.Ceiling((double)(difference.TotalMinutes + meetingStartDateTime.Minute % 30) / 30)); idxBusy++)
                    {
                        // The first slot that is not '0' marks the room busy and stops the scan.
                        // For example, 14:00 to 15:00 checks slots 28 and 29, and 10:10 to 10:20
                        // checks only slot 20.
                        if (rowExtract.Substring(idxBusy, 1) != "0")
                        {
                            isRoomFree = false;
                            rcp_Email = null;
                            break;
                        }
                        else
                        {
                            isRoomFree = true;
                        }
                    }
                    #endregion

                    #region ADD new free room TO AVAILABLE ROOMS
                    // Names and recipients are appended together, so index i in availableRooms
                    // matches availableRecipients[i]. FreeRoomForm returns that index.
                    if (isRoomFree)
                    {
                        availableRooms.Add(rcp_Email.Name);
                        availableRecipients.Add(rcp_Email);
                        isRoomFree = false;
                        rcp_Email = null; 
                    }
                    #endregion
                    // Counts this contact on the progress bar once its slots have been checked.
                    ProgressWin.incrementProgress();
                }
            }
            finally
            {
                // The finally closes the progress window even when the loop throws.
                ProgressWin.Close();
            }

            if (availableRooms.Count > 0)
            {
                FreeRoomForm freeRoomForm; 
                // The form lists the free room names and is also given the folder's Description.
                freeRoomForm = new FreeRoomForm(availableRooms, quickroomfolder.Description);
                freeRoomForm.ShowDialog(new WindowWrapper((IntPtr)GetForegroundWindow()));
                // -1 means the user chose nothing. Any other value is an index into
                // availableRecipients.
                int retVal = freeRoomForm.returnValue;
                if (retVal != -1)
                {
                    freeRoomForm.Dispose();
                    return availableRecipients[retVal];
                }
                else
                {
                    freeRoomForm.Dispose();
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        #endregion
        #region WIN32 functions
        /// <summary>
        /// user32 GetForegroundWindow gives the handle used as owner for the groups, progress and
        /// free-room windows.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetForegroundWindow();
        #endregion
    }
}
