namespace FMGraphicView
{
    /// <summary>
    /// Drag: removes what lies inside the dragged rectangle from the selection.
    /// </summary>
    public class ToolMarqueeSelectRemove : ToolMarqueeSelect
    {
        protected override ISelection Combine(ISelection current, ISelection hit) => hit == null || current == null ? current : current.Remove(hit);
    }
}
