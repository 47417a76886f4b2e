using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Dalvador.Controls
{
    /// <summary>
    /// Extends every ToolStripItem with an Action property. It keeps the item-to-action map and
    /// turns a click on a linked item into the action's Execute.
    /// </summary>
    [ProvideProperty("Action", typeof(Component))]
    public class ActionListProvider : Component, IExtenderProvider, ISupportInitialize
    {
        private readonly ActionCollection FActions = new ActionCollection();
        private readonly Dictionary<Component, Action> FLinks = new Dictionary<Component, Action>();

        public ActionListProvider()
        {
            FActions.Provider = this;
        }

        public ActionListProvider(IContainer container)
            : this()
        {
            container.Add(this);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(ActionCollectionEditor), typeof(UITypeEditor))]
        public ActionCollection Actions
        {
            get { return FActions; }
        }

        public bool CanExtend(object extendee)
        {
            return extendee is ToolStripItem;
        }

        /// <summary>
        /// Returns the action linked to the item, or null.
        /// </summary>
        [DefaultValue(null)]
        [Category("Behavior")]
        public Action GetAction(Component item)
        {
            Action action;
            if (item != null && FLinks.TryGetValue(item, out action))
            {
                return action;
            }
            return null;
        }

        /// <summary>
        /// Links the item to the action; null removes an existing link.
        /// </summary>
        public void SetAction(Component item, Action action)
        {
            ToolStripItem toolItem = item as ToolStripItem;
            if (toolItem == null)
            {
                return;
            }
            Action old = GetAction(item);
            if (old == action)
            {
                return;
            }
            if (old != null)
            {
                old.RemoveItem(toolItem);
                toolItem.Click -= OnItemClick;
                FLinks.Remove(item);
            }
            if (action != null)
            {
                FLinks.Add(item, action);
                toolItem.Click += OnItemClick;
                action.AddItem(toolItem);
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private void OnItemClick(object sender, EventArgs e)
        {
            Action action = GetAction(sender as Component);
            if (action != null)
            {
                action.DoExecute(sender);
            }
        }
    }
}
