namespace FMGraphicView
{
    /// <summary>
    /// Click: removes what lies under the cursor from the selection.
    /// </summary>
    public class ToolSelectRemove : ToolSelect
    {
        protected override ISelection Combine(ISelection current, ISelection hit) => hit == null || current == null ? current : current.Remove(hit);
    }
}
