// Stands in for Office's object model (Microsoft.Office.Core): the explorer's command bars, which
// hold an add-in's menu, and the ribbon interfaces. In memory; Execute() is a user's click.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public enum MsoControlType
    {
        msoControlButton,
        msoControlPopup
    }

    public class CommandBars
    {
        private CommandBar activeMenuBar = new CommandBar();

        public CommandBar ActiveMenuBar
        {
            get { return activeMenuBar; }
        }
    }

    public class CommandBar
    {
        private CommandBarControls controls = new CommandBarControls();

        public CommandBarControls Controls
        {
            get { return controls; }
        }
    }

    public class CommandBarControls : IEnumerable
    {
        private List<CommandBarControl> controls = new List<CommandBarControl>();

        public int Count
        {
            get { return controls.Count; }
        }

        /// <summary>
        /// Adds a popup or a button at the end of the bar; Id, Parameter, Before and Temporary
        /// change nothing here.
        /// </summary>
        public CommandBarControl Add(MsoControlType Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarControl control;
            if (Type == MsoControlType.msoControlPopup)
                control = new CommandBarPopup();
            else
                control = new CommandBarButton();
            control.parent = this;
            controls.Add(control);
            return control;
        }

        internal void Remove(CommandBarControl control)
        {
            controls.Remove(control);
        }

        public IEnumerator GetEnumerator()
        {
            return controls.GetEnumerator();
        }
    }

    public class CommandBarControl
    {
        internal CommandBarControls parent;

        public string Caption { get; set; }

        public string Tag { get; set; }

        public void Delete()
        {
            if (parent != null)
                parent.Remove(this);
            parent = null;
        }
    }

    public class CommandBarPopup : CommandBarControl
    {
        private CommandBarControls controls = new CommandBarControls();

        public CommandBarControls Controls
        {
            get { return controls; }
        }
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public class CommandBarButton : CommandBarControl
    {
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>
        /// Clicks the button as a user does.
        /// </summary>
        public void Execute()
        {
            bool cancelDefault = false;
            if (Click != null)
                Click(this, ref cancelDefault);
        }
    }

    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>
    /// Unlike Office's IRibbonControl, which also has a Tag property, this stub offers only Id and
    /// Context.
    /// </summary>
    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
    }

    /// <summary>
    /// This stub declares no members, unlike Office's IRibbonUI, which offers Invalidate and
    /// InvalidateControl so an add-in can ask for its ribbon controls to be redrawn.
    /// </summary>
    public interface IRibbonUI
    {
    }
}
