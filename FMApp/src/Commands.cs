/*
 * Turns an object's methods and read/write bool properties, found by reflection and filtered
 * through ClassMenuAttribute, into items of a ToolStrip. BuildClassMenu picks and orders the
 * members and creates a ToolStripMenuItem or ToolStripButton for each. Each item gets a
 * MemberMenuItem that holds the target and the member, sits in the item's Tag and handles Click. A
 * click toggles the property, or invokes the method after asking for its arguments in a
 * PropertyBrowser over a Dynamo. The result goes to the callback, or an error goes to a message
 * box. After building and after each click, EnableClassMenu re-reads the Enabled and Checked state
 * of every item in the strip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FMDynamo;
using FMReflection;

namespace FMApp
{
    /// <summary>
    /// Builds menus of the methods and bool properties of an object.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// One invocation of a menu method: handed to the callback after the call.
        /// </summary>
        public class MethodAccessor
        {
            /// <summary>The method called.</summary>
            public MethodInfo Method { get; set; }

            /// <summary>The arguments.</summary>
            public object[] Params { get; set; }

            /// <summary>What the method returned.</summary>
            public object ReturnValue { get; set; }

            /// <summary>What the call threw (a TargetInvocationException), or null.</summary>
            public Exception Exc { get; set; }
        }

        /// <summary>
        /// The member behind a class menu item (the item's Tag).
        /// </summary>
        public class MemberMenuItem
        {
            private readonly object target;
            private readonly MemberInfo member;
            private readonly ClassMenuAttribute attribute;
            private readonly Action<MethodAccessor> callback;
            private readonly ToolStripItem item;

            /// <summary>
            /// Registers itself as the item's Tag and Click handler; callers need not keep the
            /// instance, because the item keeps it reachable.
            /// </summary>
            internal MemberMenuItem(object target, MemberInfo member, ClassMenuAttribute attribute, ToolStripItem item,
                Action<MethodAccessor> callback)
            {
                this.target = target;
                this.member = member;
                this.attribute = attribute;
                this.item = item;
                this.callback = callback;
                // The Tag is how EnableClassMenu finds this object; items whose Tag is something
                // else are skipped there.
                item.Tag = this;
                item.Click += Click;
            }

            /// <summary>Re-reads Enabled (enabledProperty) and Checked (bool property) of each class menu item of strip.</summary>
            public static void EnableClassMenu(ToolStrip strip)
            {
                // Only the strip's direct items are visited, not nested drop-downs; separators
                // have no MemberMenuItem Tag and are passed over.
                foreach (ToolStripItem i in strip.Items)
                {
                    (i.Tag as MemberMenuItem)?.Refresh();
                }
            }

            private void Refresh()
            {
                // Items without an attribute or without EnabledProperty stay enabled; a named
                // property that does not exist reads as false, so the item is disabled.
                item.Enabled = attribute == null || attribute.EnabledProperty == null || ReadBool(attribute.EnabledProperty);
                if (member is PropertyInfo)
                {
                    bool value = ReadBool(member.Name);
                    // BuildClassMenu creates only these two item kinds, so the cast in the else
                    // branch holds for its items.
                    if (item is ToolStripButton)
                    {
                        ((ToolStripButton)item).Checked = value;
                    }
                    else
                    {
                        ((ToolStripMenuItem)item).Checked = value;
                    }
                }
            }

            private bool ReadBool(string property)
            {
                // Public or non-public instance property; the unboxing cast throws if the property
                // is not a bool.
                PropertyInfo p = target.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                return p != null && (bool)p.GetValue(target, null);
            }

            private void Click(object sender, EventArgs e)
            {
                // Read before the action, so the refresh below still reaches the strip if the
                // action removes this item from it.
                ToolStrip owner = item.Owner;
                PropertyInfo p = member as PropertyInfo;
                if (p != null)
                {
                    // Writes the negation of the current value; Checked catches up in the refresh
                    // that follows.
                    p.SetValue(target, !(bool)p.GetValue(target, null), null);
                }
                else
                {
                    Invoke((MethodInfo)member);
                }
                if (owner != null)
                {
                    EnableClassMenu(owner);
                }
            }

            /// <summary>
            /// Parameterless methods are called with an empty array; otherwise a cancelled
            /// parameter dialog (null) ends here, with no call and no callback.
            /// </summary>
            private void Invoke(MethodInfo m)
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = new object[0];
                if (ps.Length > 0)
                {
                    args = AskParameters(m, ps);
                    if (args == null)
                    {
                        return;
                    }
                }
                MethodAccessor acc = new MethodAccessor { Method = m, Params = args };
                try
                {
                    // Reflection wraps an exception thrown by the method in a
                    // TargetInvocationException, which is stored rather than rethrown.
                    acc.ReturnValue = m.Invoke(target, args);
                }
                catch (Exception ex)
                {
                    acc.Exc = ex;
                }
                // With a callback, the callback alone sees results and errors; without one, only
                // errors are reported.
                if (callback != null)
                {
                    callback(acc);
                }
                else if (acc.Exc != null)
                {
                    // Shows the method's own exception when one is wrapped, with the item's text
                    // as the caption.
                    MessageBox.Show((acc.Exc.InnerException ?? acc.Exc).Message, item.Text);
                }
            }

            /// <summary>
            /// Returns the edited arguments in parameter order, or null when the dialog is not
            /// closed with OK.
            /// </summary>
            private object[] AskParameters(MethodInfo m, ParameterInfo[] ps)
            {
                Dynamo dyn = new Dynamo();
                for (int i = 0; i < ps.Length; i++)
                {
                    Type t = ps[i].ParameterType;
                    // The declared default if there is one, else the zero value of a value type (0
                    // for int, false for bool), else null; for example (int n, string s = "a")
                    // starts as 0 and "a".
                    object v = ps[i].HasDefaultValue ? ps[i].DefaultValue : t.IsValueType ? Activator.CreateInstance(t) : null;
                    dyn.Add(new DynInfoProperty(dyn, v, ps[i]));
                }
                // A null prop means the dialog keeps no window settings.
                using (PropertyBrowser pb = new PropertyBrowser(dyn, null))
                {
                    pb.Text = m.GetDescriptionOrName();
                    pb.propertyGrid.SelectedObject = dyn;
                    // The dialog is owned by the form holding the strip, when there is one.
                    Form owner = item.Owner == null ? null : item.Owner.FindForm();
                    if (pb.ShowDialog(owner) != DialogResult.OK)
                    {
                        return null;
                    }
                }
                // Reads each value back by parameter name, so the array matches m's parameter
                // list.
                return ps.Select(pi => dyn[pi.Name].Value).ToArray();
            }
        }

        /// <summary>
        /// Adds an item per member of target: with menu null its public methods, else the methods and bool
        /// properties whose [ClassMenu] names menu. A method with parameters asks for them first (defaults:
        /// their declared defaults; parameterDictionary is not used); callback (may be null) gets each call. A
        /// bool property becomes a checkable item that toggles it, handed to a target property
        /// &lt;Property&gt;MenuItem when there is one. separator: a separator goes between the existing
        /// items and the new ones; inherited: members of base classes too (never of framework types).
        /// </summary>
        public static void BuildClassMenu(this ToolStrip strip, object target, Action<MethodAccessor> callback,
            Dictionary<string, object[]> parameterDictionary, string menu, bool separator, bool inherited)
        {
            // A null target adds nothing, not even the separator.
            if (target == null)
            {
                return;
            }
            // Without inherited, only members declared by the target's own class are taken;
            // IsCommand also drops members declared in System or Microsoft namespaces.
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | (inherited ? 0 : BindingFlags.DeclaredOnly);
            // With menu null, every command method is taken, attributed or not, and properties are
            // left out; otherwise only members whose attribute names this menu. Sorting by
            // metadata token gives a fixed order, which GetMembers does not promise.
            var members = target.GetType().GetMembers(flags)
                .Where(m => IsCommand(m))
                .Select(m => new { m, a = (ClassMenuAttribute)Attribute.GetCustomAttribute(m, typeof(ClassMenuAttribute)) })
                .Where(x => menu == null ? x.m is MethodInfo : x.a != null && x.a.Menu == menu)
                .OrderBy(x => x.m.MetadataToken).ToList();
            // Drop-downs (context menus, drop-down parts of menu items) get menu items; other
            // strips get buttons.
            bool dropDown = strip is ToolStripDropDown;
            // The separator is added only when there are items on both sides of it.
            if (separator && strip.Items.Count > 0 && members.Count > 0)
            {
                strip.Items.Add(new ToolStripSeparator());
            }
            foreach (var x in members)
            {
                ClassMenuAttribute a = x.a;
                ToolStripItem item = dropDown ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton();
                item.Name = x.m.Name;
                DisplayNameAttribute dn = (DisplayNameAttribute)Attribute.GetCustomAttribute(x.m, typeof(DisplayNameAttribute));
                DescriptionAttribute de = (DescriptionAttribute)Attribute.GetCustomAttribute(x.m, typeof(DescriptionAttribute));
                item.Text = dn != null ? dn.DisplayName : x.m.Name;
                item.ToolTipText = de != null ? de.Description : null;
                // Members without an attribute get only text and tooltip: no image, style or
                // shortcut.
                if (a != null)
                {
                    item.Image = FindImage(a.Image);
                    item.DisplayStyle = a.DisplayStyle;
                    item.TextImageRelation = a.TextImageRelation;
                    AddShortcut(strip, item, a.Shortcut);
                }
                strip.Items.Add(item);
                new MemberMenuItem(target, x.m, a, item, callback);
                // Public instance property only; it receives the item when the member is a bool
                // property and the holder is writable and its type accepts the item.
                PropertyInfo holder = target.GetType().GetProperty(x.m.Name + "MenuItem");
                if (x.m is PropertyInfo && holder != null && holder.CanWrite && holder.PropertyType.IsInstanceOfType(item))
                {
                    holder.SetValue(target, item, null);
                }
            }
            // Sets the initial state of every class item in the strip, including items added by
            // earlier calls.
            MemberMenuItem.EnableClassMenu(strip);
        }

        private static bool IsCommand(MemberInfo m)
        {
            // The appended dot makes "System" match "System." while "Systems" does not; a null
            // namespace becomes "." and matches neither.
            string ns = m.DeclaringType.Namespace + ".";
            if (ns.StartsWith("System.") || ns.StartsWith("Microsoft."))
            {
                return false;
            }
            MethodInfo mi = m as MethodInfo;
            if (mi != null)
            {
                // Skips accessors, event methods and operators (special names), open generic
                // methods and methods with ref or out parameters.
                return !mi.IsSpecialName && !mi.ContainsGenericParameters && mi.GetParameters().All(p => !p.ParameterType.IsByRef);
            }
            PropertyInfo pi = m as PropertyInfo;
            return pi != null && pi.PropertyType == typeof(bool) && pi.CanRead && pi.CanWrite && pi.GetIndexParameters().Length == 0;
        }

        private static void AddShortcut(ToolStrip strip, ToolStripItem item, Keys shortcut)
        {
            if (shortcut == Keys.None)
            {
                return;
            }
            // Menu items handle their own shortcut keys; buttons have none, so the form's KeyDown
            // is used instead.
            if (item is ToolStripMenuItem)
            {
                ((ToolStripMenuItem)item).ShortcutKeys = shortcut;
                return;
            }
            // The strip must already be on a form whose KeyPreview is true; otherwise a button's
            // shortcut is not hooked.
            Form form = strip.FindForm();
            if (form != null && form.KeyPreview)
            {
                form.KeyDown += (s, e) =>
                {
                    // Fires only while the item is enabled and still belongs to a strip.
                    if (e.KeyData == shortcut && item.Enabled && item.Owner != null)
                    {
                        e.Handled = true;
                        item.PerformClick();
                    }
                };
            }
        }

        private static Image FindImage(string name)
        {
            if (name == null)
            {
                return null;
            }
            // Dynamic assemblies are skipped, as they do not support manifest resource streams;
            // the first assembly that has the name wins.
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                using (Stream s = asm.GetManifestResourceStream(name))
                {
                    if (s != null)
                    {
                        using (Image img = Image.FromStream(s))
                        {
                            // A GDI+ image loaded from a stream needs that stream open for its
                            // lifetime, so a copy is returned before the stream is disposed.
                            return new Bitmap(img);
                        }
                    }
                }
            }
            return null;
        }
    }
}
