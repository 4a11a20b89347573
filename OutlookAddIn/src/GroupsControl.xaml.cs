/*
 * A WPF window that edits three room groups stored as contact subfolders of the default Outlook
 * Contacts folder. Grid_Initialized reads each folder into a two-level tree of RoomTreeViewItem
 * nodes, with group roots at sortindex 10, 20 and 30 and rooms beneath them. The buttons and
 * drag-and-drop handlers rename, reorder, delete or move rooms only in the tree, and mark the
 * affected group dirty. Outlook is written only when Close runs updateOutlook and
 * updateOutlookGroup for each dirty group: names and order go into contact FullName and JobTitle,
 * vanished rooms are deleted and copied-in rooms become new contacts. A drag runs from MouseMove
 * through DoDragDrop, with DragOver and Drop vetting the target and storing it in _target, and
 * MouseMove then moves the item once DoDragDrop returns.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.ComponentModel;

namespace OutlookAddIn
{
   public partial class GroupsControl : System.Windows.Window
    {
       /// <summary>
       /// Names of the three contact subfolders under the default Contacts folder; tree position 0,
       /// 1 and 2 maps to these in that order.
       /// </summary>
       private const String QuickRoom1 = "1QuickRoom";
       private const String QuickRoom2 = "2QuickRoom";
       private const String QuickRoom3 = "3QuickRoom";
       /// <summary>
       /// Labels used when a folder is missing or its Description is blank; the folder Description
       /// holds the group's shown label.
       /// </summary>
       private const String QuickRoom1Label = "Group A";
       private const String QuickRoom2Label = "Group B";
       private const String QuickRoom3Label = "Group C";
       /// <summary>
       /// Distance in device-independent units that the pointer must move from the last press, on
       /// either axis, before a drag starts or a target is vetted; e.g. a press at (100,100) and a
       /// move to (105,112) passes on Y, since 12 &gt; 10.
       /// </summary>
       private const double NEAR = 10;

       private Microsoft.Office.Interop.Outlook.Application applicationObject;
       /// <summary>
       /// Where the left button last went down, in groupTreeView coordinates; NEAR is measured from
       /// here.
       /// </summary>
       private Point _lastMouseDown;
       /// <summary>
       /// Drop target stored by Drop and read by MouseMove after DoDragDrop returns.
       /// </summary>
       private TreeViewItem _target;
       /// <summary>
       /// Item being dragged, set by MouseMove before DoDragDrop so that DragOver and Drop can vet
       /// targets against it.
       /// </summary>
       private TreeViewItem draggedItem;

        public GroupsControl(Microsoft.Office.Interop.Outlook.Application appObj)
        {
            applicationObject = appObj;
            _lastMouseDown.X = 0;
            _lastMouseDown.Y = 0;

            InitializeComponent();
        }
        private void Window_Initialized(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// tier counts the roots in the order the collection yields them; roots are added as 10,
        /// 20, 30 and sorted the same way, so tier 0, 1 and 2 pick 1QuickRoom, 2QuickRoom and
        /// 3QuickRoom. Clean groups are skipped, so closing without changes writes nothing.
        /// </summary>
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            int tier = 0;
            foreach (RoomTreeViewItem tier1 in groupTreeView.Items)
            {
                if (tier1.dirty) 
                {
                    updateOutlook(tier1, tier);
                }
                tier++;
            }

            Close();
        }
        /// <summary>
        /// Looks up the subfolder for index 0 to 2, creating it as a contacts folder when the
        /// lookup throws, and then writes the group into it; any other index does nothing.
        /// </summary>
        private void updateOutlook(RoomTreeViewItem rtv, int index)
        {
            Outlook.NameSpace mapi;
            Outlook.Folder maincontactfolder;
            Outlook.Folder quickroomfolder = null;
            mapi = applicationObject.GetNamespace("mapi");
            maincontactfolder = mapi.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts) as Outlook.Folder;
            
            switch(index)
            {
                case 0:
                    try
                    {
                        quickroomfolder = maincontactfolder.Folders[QuickRoom1] as Outlook.Folder;
                    }
                    catch
                    {
                        maincontactfolder.Folders.Add(QuickRoom1, Outlook.OlDefaultFolders.olFolderContacts);
                        quickroomfolder = maincontactfolder.Folders[QuickRoom1] as Outlook.Folder;
                    }
                    updateOutlookGroup(quickroomfolder, rtv);
                    break;
                case 1:
                    try
                    {
                        quickroomfolder = maincontactfolder.Folders[QuickRoom2] as Outlook.Folder;
                    }
                    catch
                    {
                        maincontactfolder.Folders.Add(QuickRoom2, Outlook.OlDefaultFolders.olFolderContacts);
                        quickroomfolder = maincontactfolder.Folders[QuickRoom2] as Outlook.Folder;
                    }
                    updateOutlookGroup(quickroomfolder, rtv);
                    break;
                case 2:
                    try
                    {
                        quickroomfolder = maincontactfolder.Folders[QuickRoom3] as Outlook.Folder;
                    }
                    catch
                    {
                        maincontactfolder.Folders.Add(QuickRoom3, Outlook.OlDefaultFolders.olFolderContacts);
                        quickroomfolder = maincontactfolder.Folders[QuickRoom3] as Outlook.Folder;
                    }
                    updateOutlookGroup(quickroomfolder, rtv);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Brings one folder in line with its tree group. A renamed root updates the folder
        /// Description, which Grid_Initialized reads back as the label. Each contact is matched to
        /// a room by the name it had at load, then renamed if needed, given its new order and
        /// saved, or deleted if no room matches.
        /// </summary>
        private void updateOutlookGroup(Outlook.Folder outlookfolder, RoomTreeViewItem rtvi)
        {
            Outlook.ContactItem myCI;
            bool isStillThere = false;

            if (rtvi.originalHeader != rtvi.Header.ToString())
            {
                outlookfolder.Description = rtvi.Header.ToString();
            }
            
            // check for deletions
            for (int i = outlookfolder.Items.Count; i > 0; i--)
            {
                // get existing outlook item
                myCI = (Outlook.ContactItem) outlookfolder.Items[i];
                // The enclosing loop runs from Count down to 1 because Outlook collections are
                // 1-based and a deletion shifts later items down; walking backwards keeps the
                // items not yet visited at their indexes.
                isStillThere = false;

                //check if it still exists
                foreach (RoomTreeViewItem treenode in rtvi.Items)
                {
                    // Matching on originalHeader lets a room renamed in the tree still find its
                    // contact; if two contacts share a FullName, both match the first such room
                    // and neither is deleted.
                    if (treenode.originalHeader == myCI.FullName)
                    {
                        isStillThere = true;
                        if (treenode.originalHeader != treenode.Header.ToString())
                        {
                            myCI.FullName = treenode.Header.ToString();
                        }

                        // JobTitle carries the order as zero-padded text for Grid_Initialized to
                        // sort on; the Sort prefix is copied literally, e.g. sortindex 20 gives
                        // Sort00000020.00000000, which sorts as text after Sort00000010.00000000.
                        myCI.JobTitle = treenode.sortindex.ToString("Sort00000000.00000000");
                        myCI.Save();
                        break;
                    }
                }

                // A contact with no matching room was removed in the tree, by delete or by a drag
                // to another group, so it leaves this folder.
                if (!isStillThere)
                {
                    ((Outlook.ContactItem)outlookfolder.Items[i]).Delete();
                }
            }

            // Rooms moved in from another group (blank originalHeader) have no contact here yet;
            // each gets one, saved and then moved into the folder as Add Resources does.
            foreach (RoomTreeViewItem treenode in rtvi.Items)
            {
                if (treenode.originalHeader == "")
                {
                    myCI = applicationObject.CreateItem(Outlook.OlItemType.olContactItem) as Outlook.ContactItem;
                    myCI.Email1Address = treenode.Tag as string;
                    myCI.FullName = treenode.Header.ToString();
                    myCI.JobTitle = treenode.sortindex.ToString("Sort00000000.00000000");
                    myCI.Save();
                    myCI.Move(outlookfolder);
                }
            }
        }
        /// <summary>
        /// Builds the tree from the three folders in turn. A folder that cannot be found still
        /// yields an empty root under its default label, so each of the three groups gets a root,
        /// in order 10, 20, 30, and Close's tier numbering lines up with the folder names.
        /// </summary>
        private void Grid_Initialized(object sender, EventArgs e)
        {
            Outlook.NameSpace mapi;
            Outlook.Folder maincontactfolder;
            Outlook.Folder quickroomfolder = null;
            Outlook.Items quickroomItems = null;
            // Contacts are sorted on JobTitle, where updateOutlookGroup stores the order text.
            string sortField = "JobTitle";

            mapi = this.applicationObject.GetNamespace("mapi");
            maincontactfolder = mapi.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts) as Outlook.Folder;
            
            try
            {
                // A failed lookup leaves the folder null, and the group loads empty under its
                // default label.
                quickroomfolder = maincontactfolder.Folders[QuickRoom1] as Outlook.Folder;
            }
            catch 
            {
                quickroomfolder = null;
            }
            
            if (quickroomfolder != null)
            {
                // get a container for all the rooms
                try
                {
                    quickroomItems = quickroomfolder.Items;
                    // Brackets mark an Outlook property name and false means ascending; if sorting
                    // fails, the message is shown and loading goes on.
                    quickroomItems.Sort("[" + sortField + "]", false);
                }
                catch(System.Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("Could not sort QuickRoom resource list [1QuickRoom]. Will load in random order.", "QuickRoom");
                }
                
                // A blank Description is filled with the default label on the Outlook folder
                // itself, not just in the tree.
                if (quickroomfolder.Description == null || quickroomfolder.Description.Trim() == "")
                {
                    quickroomfolder.Description = QuickRoom1Label;
                }
                
                this.loadTree(quickroomItems, quickroomfolder.Description, 10);
            }
            else
            {
                this.loadTree(null, QuickRoom1Label, 10);
            }


            //// second folder
            try
            {
                // The second and third folders repeat the same steps with sortindex 20 and 30.
                quickroomfolder = maincontactfolder.Folders[QuickRoom2] as Outlook.Folder;
            }
            catch
            {
                quickroomfolder = null;
            }
            if (quickroomfolder != null)
            {
                // get a container for all the rooms
                try
                {
                    quickroomItems = quickroomfolder.Items;
                    quickroomItems.Sort("[" + sortField + "]", false);
                }
                catch (System.Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("Could not sort QuickRoom resource list [2QuickRoom]. Will load in random order.", "QuickRoom");
                }

                if (quickroomfolder.Description == null || quickroomfolder.Description.Trim() == "")
                {
                    quickroomfolder.Description = QuickRoom2Label;
                }

                this.loadTree(quickroomItems, quickroomfolder.Description, 20);
            }
            else
            {
                this.loadTree(null, QuickRoom2Label,20);
            }


            try
            {
                quickroomfolder = maincontactfolder.Folders[QuickRoom3] as Outlook.Folder;
            }
            catch
            {
                quickroomfolder = null;
            }
            if (quickroomfolder != null)
            {
                // get a container for all the rooms
                try
                {
                    quickroomItems = quickroomfolder.Items;
                    quickroomItems.Sort("[" + sortField + "]", false);
                }
                catch (System.Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("Could not sort QuickRoom resource list [3QuickRoom]. Will load in random order.", "QuickRoom");
                }

                if (quickroomfolder.Description == null || quickroomfolder.Description.Trim() == "")
                {
                    quickroomfolder.Description = QuickRoom3Label;
                }

                this.loadTree(quickroomItems, quickroomfolder.Description, 30);
            }
            else
            {
                this.loadTree(null, QuickRoom3Label,30);
            }

            // Roots display in sortindex order, which matches the order they were added.
            groupTreeView.Items.SortDescriptions.Add(new SortDescription("sortindex", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Adds one root for a group and, unless myItems is null, one child per contact in
        /// enumeration order, with sortindex 10, 20, 30 and so on; e.g. a folder with three
        /// contacts gives children 10, 20, 30 under its root.
        /// </summary>
        private void loadTree(Outlook.Items myItems, string roomtier, float myindex)
        {
            RoomTreeViewItem someChild;
            float indexer = 10;
            RoomTreeViewItem roottier = new RoomTreeViewItem();
            roottier.sortindex = myindex;
            roottier.Header = roomtier;
            // originalHeader records the loaded text so that a later rename can be detected and,
            // for rooms, the Outlook contact found again.
            roottier.originalHeader = roomtier;
            // WPF requires Name to be a valid identifier, so the letter prefix keeps a GUID that
            // starts with a digit acceptable; the N format has no hyphens.
            roottier.Name = "N" + System.Guid.NewGuid().ToString("N");
            groupTreeView.Items.Add(roottier);

            // A missing folder gives an empty group, which Close still creates if a room is
            // dropped into it.
            if (myItems == null) return;

            foreach (Outlook.ContactItem myItem in myItems)
            {
                someChild = new RoomTreeViewItem();
                someChild.sortindex = indexer;
                someChild.Header = myItem.FullName;
                someChild.originalHeader = myItem.FullName;
                // Tag keeps the contact's address, which a room moved to another group takes along.
                someChild.Tag = myItem.Email1Address;
                someChild.Name = "N" + System.Guid.NewGuid().ToString("N");
                roottier.Items.Add(someChild);
                indexer = indexer + 10;
            }
            // Children display in sortindex order; sortindex raises no change notification, so the
            // move buttons re-add this description to re-sort.
            roottier.Items.SortDescriptions.Add(new SortDescription("sortindex", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Reports Move only over a valid target once the pointer is past NEAR from the press. Over
        /// empty space GetNearestContainer returns null, and CheckDropTarget then throws on its
        /// Header, which the catch turns into None.
        /// </summary>
        private void groupTreeView_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                Point currentPosition = e.GetPosition(groupTreeView);

                if ((System.Math.Abs(currentPosition.X - _lastMouseDown.X) > NEAR) ||
                    (System.Math.Abs(currentPosition.Y - _lastMouseDown.Y) > NEAR))
                {
                    // Verify that this is a valid drop and then store the drop target
                    TreeViewItem item = GetNearestContainer(e.OriginalSource as UIElement);
                    if (CheckDropTarget(draggedItem, item))
                    {
                        e.Effects = System.Windows.DragDropEffects.Move;
                    }
                    else
                    {
                        e.Effects = System.Windows.DragDropEffects.None;
                    }
                }

                e.Handled = true;
            }
            catch (Exception)
            {
                // A target that cannot be checked takes no drop.
                e.Effects = System.Windows.DragDropEffects.None;
            }
        }

        private void groupTreeView_Drop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                // Effects default to None. Only a drop onto a valid target during an active drag
                // reports Move, which MouseMove checks after DoDragDrop returns.
                e.Effects = System.Windows.DragDropEffects.None;
                e.Handled = true;
                // Verify that this is a valid drop and then store the drop target
                TreeViewItem TargetItem = GetNearestContainer(e.OriginalSource as UIElement);
                if (TargetItem != null && draggedItem != null && CheckDropTarget(draggedItem, TargetItem))
                {
                    // MouseMove reads and clears _target once the drag ends.
                    _target = TargetItem;
                    e.Effects = System.Windows.DragDropEffects.Move;
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Both press handlers record the point that NEAR is measured from; MouseDown stores it
        /// only while the left button is down.
        /// </summary>
        private void groupTreeView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _lastMouseDown = e.GetPosition(groupTreeView);
        }
        private void groupTreeView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                _lastMouseDown = e.GetPosition(groupTreeView);
            }
        }
        /// <summary>
        /// Starts a drag of the selected item, not necessarily the one under the pointer, once the
        /// left button is held and the pointer has moved past NEAR. DoDragDrop blocks until the
        /// drop ends, so its result and the _target set by Drop can be read right after it.
        /// </summary>
        private void groupTreeView_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Point currentPosition = e.GetPosition(groupTreeView);

                    if ((System.Math.Abs(currentPosition.X - _lastMouseDown.X) > NEAR) ||
                        (System.Math.Abs(currentPosition.Y - _lastMouseDown.Y) > NEAR))
                    {
                        draggedItem = (TreeViewItem)groupTreeView.SelectedItem;
                        if (draggedItem != null)
                        {
                            // The data passed is SelectedValue, but DragOver and Drop use
                            // draggedItem and _target rather than reading it.
                            DragDropEffects finalDropEffect = DragDrop.DoDragDrop(groupTreeView, groupTreeView.SelectedValue, System.Windows.DragDropEffects.Move);
                            //
                            //Checking target is not null and item is dragging(moving)
                            //
                            if ((finalDropEffect == System.Windows.DragDropEffects.Move) && (_target != null) && (!draggedItem.Header.ToString().Equals(_target.Header.ToString())))
                            {
                                // A Move drop was accepted
                                MoveItem(draggedItem, _target);
                                _target = null;
                                draggedItem = null;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        /// <summary>
        /// A valid target has different header text, the source must sit inside another tree item
        /// (so roots cannot be dragged), the target must not be the source or lie below it, and the
        /// target must be a group root, the only level that Close writes to Outlook.
        /// </summary>
        private bool CheckDropTarget(TreeViewItem _sourceItem, TreeViewItem _targetItem)
        {
            
            //
            // Check whether the target item is meeting your condition
            //
            bool _isEqual = false;
            if (!_sourceItem.Header.ToString().Equals(_targetItem.Header.ToString()) 
                    && FindVisualParent<TreeViewItem>(_sourceItem) != null
                    && !targetIsChild(_sourceItem, _targetItem)
                    && FindVisualParent<TreeViewItem>(_targetItem) == null
                )
            {
                _isEqual = true;
            }
            return _isEqual;
        }

        /// <summary>
        /// A move is a copy plus a removal: addChild puts a copy under the target and the source
        /// leaves its old group. Both groups marked dirty make Close delete the contact from the
        /// old folder and create one, with the address from Tag, in the new folder. The copy's
        /// sortindex 0 sorts it first; e.g. into rooms at 10, 20, 30 it shows on top and is saved
        /// as Sort00000000.00000000.
        /// </summary>
        private void MoveItem(TreeViewItem _sourceItem, TreeViewItem _targetItem)
        {
            //asking user whether he wants to drop or not
            if (System.Windows.MessageBox.Show("Would you like to drop " + _sourceItem.Header.ToString() + " into " + _targetItem.Header.ToString(),
                "", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
            {
                try
                {
                    //getting the source previous parent and then removing it from that and later adding it to new target(Moving)

                    TreeViewItem root = _sourceItem;

                    // isRoot true means a descendant shares the source's Header object; the copy
                    // then stays under the target, but the source is not removed from its old
                    // group.
                    bool isRoot = addChild(_sourceItem, _targetItem, root);

                    // The parent is looked up after the copy is added but before removal, so it is
                    // still the old group.
                    TreeViewItem ParentItem = FindVisualParent<TreeViewItem>(_sourceItem);

                    if (ParentItem == null)
                    {
                        groupTreeView.Items.Remove(_sourceItem);
                    }
                    else if (!isRoot)
                    {
                        ParentItem.Items.Remove(_sourceItem);
                        ((RoomTreeViewItem)ParentItem).dirty = true;
                    }
                    // Both groups are written back to Outlook on Close.
                    ((RoomTreeViewItem)_targetItem).dirty = true;
                }
                catch
                {
                    // do nothing
                }
            }
        }

        /// <summary>
        /// Copies Header, Name and Tag recursively under _targetItem. The copies are RoomTreeViewItems
        /// with sortindex 0 and a blank originalHeader, so Close makes their contacts. Returns true as
        /// soon as a descendant holds the same Header object as _root.
        /// </summary>
        public bool addChild(TreeViewItem _sourceItem, TreeViewItem _targetItem, TreeViewItem _root)
        {
            //Reconstructing the Source and adding to target
            TreeViewItem ChildItem = new RoomTreeViewItem();
            bool isRoot = false;
            ChildItem.Header = _sourceItem.Header;
            ChildItem.Name = _sourceItem.Name;
            ChildItem.Tag = _sourceItem.Tag;
            _targetItem.Items.Add(ChildItem);
            foreach (TreeViewItem subItem in _sourceItem.Items)
            {
                //checking whether root node is in child which is if true there will be cyclic loop
                if (subItem.Header == _root.Header)
                {
                    isRoot = true;
                    return isRoot;
                }
                isRoot = addChild(subItem, ChildItem, _root);
            }
            return isRoot;
        }

        /// <summary>
        /// True when _compareItem or one of its logical ancestors holds the same Header object as
        /// _sourceItem. Walks Parent upward until it reaches the tree view, which is no tree item.
        /// </summary>
        public bool targetIsChild(TreeViewItem _sourceItem, TreeViewItem _compareItem)
        {
            //
            //Checking if the target item is child,This is required coz when we are 
            //moving the source into the target item we are cerating a new instance of the source 
            //and adding it to target.
            //What happens is if we have two parents and we assign child to the second parent
            //initially this child is having targetitem(Which is Second parent) as null and on next run its parent is second parent 
            //and when we are trying to add to first we will get null reference,coz while its instance is created assigning to new targetitem becomes null.
            //So by this check we will not perform that copy again for this case.
            //
            if (_sourceItem.Header == _compareItem.Header)
            {
                return true;
            }

            TreeViewItem ParentItem = _compareItem.Parent as TreeViewItem;

            if (ParentItem == null)
            {
                return false;
            }

            return targetIsChild(_sourceItem, ParentItem);
        }

        /// <summary>
        /// Starts from the child's visual parent, so the child itself never matches, and returns
        /// the first ancestor of type TObject, or null at the top of the visual tree. For a room
        /// this finds its group; a group has no TreeViewItem above it, so null marks a root.
        /// </summary>
        private static TObject FindVisualParent<TObject>(UIElement child) where TObject : UIElement
        {
            if (child == null)
                return null;

            UIElement p = VisualTreeHelper.GetParent(child) as UIElement;
            while (p != null)
            {
                TObject tResult = p as TObject;
                if (tResult != null)
                    return tResult;

                p = VisualTreeHelper.GetParent(p) as UIElement;
            }

            return null;
        }

        /// <summary>
        /// Unlike FindVisualParent, this checks the element itself first. Drag events report the
        /// innermost element hit, so the walk climbs to the item that contains it, and returns null
        /// over empty space.
        /// </summary>
        private TreeViewItem GetNearestContainer(UIElement element)
        {
            TreeViewItem container = element as TreeViewItem;
            while ((container == null) && (element != null))
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                container = element as TreeViewItem;
            }
            return container;
        }

        /// <summary>
        /// Applies the text box to the selected node. A room's new name is checked against the
        /// global address list and marks its group dirty, so Close renames the contact; only
        /// FullName changes, and the address in Tag and on the contact stays. A group's new label
        /// marks the root dirty, so Close writes it to the folder Description.
        /// </summary>
        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            // save the values back to the tree node
            TreeViewItem selectedNode;
            TreeViewItem parentNode;

            selectedNode = (TreeViewItem) groupTreeView.SelectedItem;
            if (selectedNode != null)
            {
                parentNode = FindVisualParent<TreeViewItem> (selectedNode);
                if (parentNode != null)
                {
                    // Verify that name of resource is in the global address book
                    if (isInGAL(this.groupNameTextBox.Text))
                    {
                        selectedNode.Header = this.groupNameTextBox.Text;
                        // mark the (parent) Room for later outlook update
                        ((RoomTreeViewItem)parentNode).dirty = true;
                    }
                    else
                    {
                         if (System.Windows.MessageBox.Show("WARNING: Resource not found in Exchange Global Address List. Save anyways?",
                        "QuickRoom", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                            {
                                selectedNode.Header = this.groupNameTextBox.Text;
                                // mark the (parent) Room for later outlook update
                                ((RoomTreeViewItem)parentNode).dirty = true;
                            }
                    }
                }
                else
                {
                    if (System.Windows.MessageBox.Show("Change QuickRoom button label?",
                        "QuickRoom", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                    {
                        selectedNode.Header = this.groupNameTextBox.Text;
                        ((RoomTreeViewItem)selectedNode).dirty = true;
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show("No group or resource name selected.");
            }
        }

        /// <summary>
        /// True only when the name resolves and the resolved entry's Name is exactly equal, case
        /// included; text that resolves to a longer entry name returns false. GetGlobalAddressList
        /// is called only to detect that the list cannot be reached; then the user is told and
        /// false is returned, so buttonSave shows its own warning as well.
        /// </summary>
        private bool isInGAL(String resourceName)
        {
            Outlook.Recipient myRecipient = null;

            Outlook.NameSpace oNS = applicationObject.GetNamespace("mapi");
            try
            {
                oNS.GetGlobalAddressList();
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Could not access Exchange Global Address Book. Resource name cannot be matched.", "QuickRoom");
                return false;
            }

            myRecipient = applicationObject.Session.CreateRecipient(resourceName);
            //can we find the recipient we just created?
            if (myRecipient.Resolve())
            {
                //Does that name match the address book name?
                if (myRecipient.AddressEntry.Name == resourceName)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Selecting a node copies its header into the text box, which buttonSave writes back.
        /// </summary>
        private void groupTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem item = e.NewValue as TreeViewItem;
            if (item != null)
            {
                this.groupNameTextBox.Text = item.Header.ToString();
            }
        }
        /// <summary>
        /// Swaps sortindex with the item at the preceding index in the group's Items and re-sorts;
        /// e.g. selected 30 and preceding 20 become 20 and 30. Index 0 does not move, and two items
        /// with equal sortindex, such as two copies at 0, swap with no visible change.
        /// </summary>
        private void buttonMoveUp_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem selectedNode = null;
            TreeViewItem parentNode = null;
            
            selectedNode = groupTreeView.SelectedItem as TreeViewItem;
            if (selectedNode != null)
            {
                parentNode = FindVisualParent<TreeViewItem>(selectedNode);
                if (parentNode != null)
                {
                    int index = parentNode.Items.IndexOf(selectedNode);

                    if (index != 0)
                    {
                        index--;
                        //Move____
                        shiftItemUp(selectedNode, (TreeViewItem) parentNode.Items[index]);
                        //Save____
                        ((RoomTreeViewItem)parentNode).dirty = true;
                        //update Tree display
                        parentNode.Items.SortDescriptions.Clear();
                        // sortindex raises no change notification, so clearing and re-adding the
                        // sort description is what makes the view re-sort.
                        parentNode.Items.SortDescriptions.Add(new SortDescription("sortindex", ListSortDirection.Ascending));
                    }
                }
            }

        }

        private void buttonMoveDown_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem selectedNode = null;
            TreeViewItem parentNode = null;

            selectedNode = groupTreeView.SelectedItem as TreeViewItem;
            if (selectedNode != null)
            {
                parentNode = FindVisualParent<TreeViewItem>(selectedNode);
                if (parentNode != null)
                {
                    int index = parentNode.Items.IndexOf(selectedNode);

                    // Moves only when an item follows; the last item stays.
                    if ((parentNode.Items.Count - 1) > index)
                    {
                        
                        index++;
                        //Move____
                        shiftItemDown(selectedNode, (TreeViewItem)parentNode.Items[index]);
                        //Save____
                        ((RoomTreeViewItem)parentNode).dirty = true;
                        //update Tree display
                        parentNode.Items.SortDescriptions.Clear();
                        parentNode.Items.SortDescriptions.Add(new SortDescription("sortindex", ListSortDirection.Ascending));
                    }
                }
            }
        }

        private void shiftItemUp(TreeViewItem _sourceItem, TreeViewItem _targetItem)
        {
            RoomTreeViewItem _trvi_sourceItem = _sourceItem as RoomTreeViewItem;
            RoomTreeViewItem _trvi_targetItem = _targetItem as RoomTreeViewItem;
            float tmpindex = _trvi_sourceItem.sortindex;
            _trvi_sourceItem.sortindex = _trvi_targetItem.sortindex;
            _trvi_targetItem.sortindex = tmpindex;

        }

        /// <summary>
        /// A swap is symmetric, so moving down reuses shiftItemUp with the following item.
        /// </summary>
        private void shiftItemDown(TreeViewItem _sourceItem, TreeViewItem _targetItem)
        {
            shiftItemUp(_sourceItem, _targetItem);
        }

        /// <summary>
        /// Removes a room from the tree only; the group marked dirty makes Close delete its
        /// contact, since no room then matches it. Group roots, which have no tree-item parent,
        /// cannot be deleted.
        /// </summary>
        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            RoomTreeViewItem selectedNode;
            RoomTreeViewItem parentNode;

            selectedNode = (RoomTreeViewItem)groupTreeView.SelectedItem;
            if (selectedNode != null)
            {
                parentNode = (RoomTreeViewItem)FindVisualParent<TreeViewItem>(selectedNode);
                if (parentNode != null)
                {
                    if (System.Windows.Forms.MessageBox.Show("Remove this resource?",
                        "QuickRoom", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        parentNode.Items.Remove(groupTreeView.SelectedItem);
                        parentNode.dirty = true;
                    }
                }
                else
                {
                        System.Windows.Forms.MessageBox.Show("Deleting group names is not allowed.","QuickRoom");
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
    /// <summary>
    /// Tree node with the window's extra state: sortindex orders siblings and becomes JobTitle,
    /// originalHeader holds the name loaded from Outlook (blank for rooms copied in by a drag,
    /// which Close turns into new contacts), and dirty, which Close reads only on group roots,
    /// marks a group to write back.
    /// </summary>
    public class RoomTreeViewItem : System.Windows.Controls.TreeViewItem
    {
        public float sortindex { get; set; }
        public string originalHeader { get; set; }
        public bool dirty { get; set; }
        public RoomTreeViewItem()
        {
            this.sortindex = 0.0f;
            this.originalHeader = "";
            this.dirty = false;
        }
    }

}
