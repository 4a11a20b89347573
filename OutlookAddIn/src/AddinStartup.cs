using System;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookAddIn
{
    public partial class Addin
    {
        /// <summary>
        /// Implements the OnStartupComplete method of the IDTExtensibility2 interface.
        /// Receives notification that the host application has completed loading: prepares the
        /// license check, adds the QuickRoom2 menu and follows the inspectors that open.
        /// </summary>
        /// <param name="custom">Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnStartupComplete(ref System.Array custom)
        {
            this.buyMe = new OutlookAddIn.BuyNow.BuyNowForm();
            this.datastore = new Ellelin.ClientStorage.DataStore();
            this.datastore.DataStoreFactory(this.buyMe);

            Office.CommandBar menuBar = this.applicationObject.ActiveExplorer().CommandBars.ActiveMenuBar;
            this.popup = (Office.CommandBarPopup)menuBar.Controls.Add(
                Office.MsoControlType.msoControlPopup, Type.Missing, Type.Missing, Type.Missing, true);
            this.popup.Caption = QuickRoomPopupCaption;
            this.popup.Tag = QuickRoomPopupTag;

            this.toolbarButtonRoomAdd = (Office.CommandBarButton)this.popup.Controls.Add(
                Office.MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
            this.toolbarButtonRoomAdd.Caption = QuickRoomButtonCaption;
            this.toolbarButtonRoomAdd.Tag = QuickRoomButtonTag;
            this.toolbarButtonRoomAdd.Click += new Office._CommandBarButtonEvents_ClickEventHandler(OnToolbarButtonClick);

            this.toolbarButtonManageResources = (Office.CommandBarButton)this.popup.Controls.Add(
                Office.MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
            this.toolbarButtonManageResources.Caption = QuickRoomButtonNameGroupsCaption;
            this.toolbarButtonManageResources.Tag = QuickRoomButtonNameGroupsTag;
            this.toolbarButtonManageResources.Click += new Office._CommandBarButtonEvents_ClickEventHandler(OnToolbarManageResourcesClick);

            this.inspectorList = this.applicationObject.Inspectors;
            this.inspectorList.NewInspector += new Outlook.InspectorsEvents_NewInspectorEventHandler(WrapInspector);
        }

        /// <summary>
        /// Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
        /// Receives notification that the host application is being unloaded: removes the menu
        /// and stops following inspectors.
        /// </summary>
        /// <param name="custom">Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnBeginShutdown(ref System.Array custom)
        {
            if (this.popup != null)
            {
                this.popup.Delete();
                this.popup = null;
            }
            if (this.inspectorList != null)
            {
                this.inspectorList.NewInspector -= new Outlook.InspectorsEvents_NewInspectorEventHandler(WrapInspector);
                this.inspectorList = null;
            }
        }
    }
}
