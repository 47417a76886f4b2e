/*
 * Checks that an ActionListProvider ties tool strip items to one shared action. Clicking any
 * linked item raises the action's Execute event with that item as sender, and unlinking the item
 * stops this. The action's text, image, enabled state and checked state are copied to every linked
 * item. Both tests build their objects through CreateProvider, which links the items inside a
 * BeginInit/EndInit pair and sets the text only after the links exist.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalvador.Controls;
using Xunit;

public class DalvadorTests
{
    // Linked as CameraImageForm.Designer links them: items first, action properties afterwards.
    private static ActionListProvider CreateProvider(out Dalvador.Controls.Action action,
        out ToolStripMenuItem menuItem, out ToolStripButton button)
    {
        ActionListProvider provider = new ActionListProvider(new System.ComponentModel.Container());
        action = new Dalvador.Controls.Action();
        menuItem = new ToolStripMenuItem();
        button = new ToolStripButton();
        ((System.ComponentModel.ISupportInitialize)provider).BeginInit();
        // A separator linked to null must be accepted next to real links; after an item is
        // unlinked, GetAction on it is expected to return null, as the first test checks at its
        // end.
        provider.SetAction(new ToolStripSeparator(), null);
        provider.SetAction(menuItem, action);
        provider.SetAction(button, action);
        provider.Actions.Add(action);
        action.Text = "&Free-run";
        ((System.ComponentModel.ISupportInitialize)provider).EndInit();
        return provider;
    }

    [Fact]
    public void Execute_FiresFromLinkedItemWithThatItemAsSender()
    {
        Dalvador.Controls.Action action;
        ToolStripMenuItem menuItem;
        ToolStripButton button;
        ActionListProvider provider = CreateProvider(out action, out menuItem, out button);
        object sender = null;
        action.Execute += (s, e) => sender = s;

        menuItem.PerformClick();
        Assert.Same(menuItem, sender);
        button.PerformClick();
        Assert.Same(button, sender);
        Assert.Same(action, provider.GetAction(button));

        // Unlinking stops the clicks from reaching the action.
        provider.SetAction(button, null);
        sender = null;
        button.PerformClick();
        Assert.Null(sender);
        Assert.Null(provider.GetAction(button));
    }

    [Fact]
    public void ActionState_ReachesEveryLinkedItem()
    {
        Dalvador.Controls.Action action;
        ToolStripMenuItem menuItem;
        ToolStripButton button;
        CreateProvider(out action, out menuItem, out button);
        Bitmap image = new Bitmap(16, 16);

        // Each state is set after the items were linked, so the assertions below check that later
        // changes reach items already linked, not only values copied when the link was made.
        action.Image = image;
        action.Enabled = false;
        action.Checked = true;

        foreach (ToolStripItem item in new ToolStripItem[] { menuItem, button })
        {
            Assert.Equal("&Free-run", item.Text);
            Assert.Same(image, item.Image);
            Assert.False(item.Enabled);
        }
        Assert.True(menuItem.Checked);
        Assert.True(button.Checked);
    }
}
