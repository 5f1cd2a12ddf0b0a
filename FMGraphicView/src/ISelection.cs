namespace FMGraphicView
{
    /// <summary>
    /// A selection of graphic elements. Add and Remove return the resulting selection, null when it is empty.
    /// </summary>
    public interface ISelection
    {
        /// <summary>True when every element of s is part of this selection.</summary>
        bool Contains(ISelection s);

        /// <summary>This selection plus s.</summary>
        ISelection Add(ISelection s);

        /// <summary>This selection without s; null when nothing is left.</summary>
        ISelection Remove(ISelection s);
    }
}
