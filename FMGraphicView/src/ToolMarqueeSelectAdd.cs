namespace FMGraphicView
{
    /// <summary>
    /// Drag: adds what lies inside the dragged rectangle to the selection.
    /// </summary>
    public class ToolMarqueeSelectAdd : ToolMarqueeSelect
    {
        protected override ISelection Combine(ISelection current, ISelection hit) => hit == null ? current : current == null ? hit : current.Add(hit);
    }
}
