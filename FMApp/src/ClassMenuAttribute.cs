using System;
using System.Windows.Forms;

namespace FMApp
{
    /// <summary>
    /// Puts a method or a bool property into the class menu that Commands.BuildClassMenu builds for
    /// menu; enabledProperty names a bool property of the target that enables the item (null: always),
    /// image the manifest resource name of its image in any loaded assembly (null: none).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class ClassMenuAttribute : Attribute
    {
        /// <summary>Describes the item; separator, checkedProperty, order and rightAligned are not used.</summary>
        public ClassMenuAttribute(string menu, bool separator, string enabledProperty, string checkedProperty, string image,
            int order, Keys shortcut, ToolStripItemDisplayStyle displayStyle, TextImageRelation textImageRelation, bool rightAligned)
        {
            Menu = menu;
            EnabledProperty = enabledProperty;
            Image = image;
            Shortcut = shortcut;
            DisplayStyle = displayStyle;
            TextImageRelation = textImageRelation;
        }

        /// <summary>The menu the member appears in, e.g. "ToolBar".</summary>
        public string Menu { get; }

        /// <summary>The bool property that enables the item, or null.</summary>
        public string EnabledProperty { get; }

        /// <summary>Manifest resource name of the image, or null.</summary>
        public string Image { get; }

        /// <summary>Shortcut keys.</summary>
        public Keys Shortcut { get; }

        /// <summary>What the item shows.</summary>
        public ToolStripItemDisplayStyle DisplayStyle { get; }

        /// <summary>Where the text goes relative to the image.</summary>
        public TextImageRelation TextImageRelation { get; }
    }
}
