using System.Windows.Forms;

namespace FMGraphicView
{
    /// <summary>
    /// Binds a tool to a mouse button and modifier key combination.
    /// </summary>
    public class ToolMap
    {
        /// <summary>The tool gets a gesture when (buttons &amp; buttonMask) == buttons and (modifier keys &amp; modifierMask) == modifiers.</summary>
        public ToolMap(ToolBase tool, MouseButtons buttonMask, MouseButtons buttons, Keys modifierMask, Keys modifiers)
        {
            Tool = tool;
            ButtonMask = buttonMask;
            Buttons = buttons;
            ModifierMask = modifierMask;
            Modifiers = modifiers;
        }

        /// <summary>The tool.</summary>
        public ToolBase Tool { get; }

        /// <summary>The buttons that are looked at.</summary>
        public MouseButtons ButtonMask { get; }

        /// <summary>The state the looked-at buttons must have.</summary>
        public MouseButtons Buttons { get; }

        /// <summary>The modifier keys that are looked at.</summary>
        public Keys ModifierMask { get; }

        /// <summary>The state the looked-at modifier keys must have.</summary>
        public Keys Modifiers { get; }

        /// <summary>True when the modifier keys match.</summary>
        public bool MatchesModifiers(Keys modifiers) => (modifiers & ModifierMask) == Modifiers;

        /// <summary>True when buttons and modifier keys match.</summary>
        public bool Matches(MouseButtons buttons, Keys modifiers) => (buttons & ButtonMask) == Buttons && MatchesModifiers(modifiers);
    }
}
