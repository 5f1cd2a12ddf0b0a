namespace FMGraphicView
{
    /// <summary>
    /// Click: adds what lies under the cursor to the selection.
    /// </summary>
    public class ToolSelectAdd : ToolSelect
    {
        protected override ISelection Combine(ISelection current, ISelection hit) => hit == null ? current : current == null ? hit : current.Add(hit);
    }
}
