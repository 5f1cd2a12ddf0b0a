using System.ComponentModel;
using System.Drawing.Design;

namespace FMProperty
{
    /// <summary>
    /// An editor that offers no edit button in the PropertyGrid.
    /// </summary>
    public class NullEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.None;
        }
    }
}
