namespace SolvoTo {
    /// <summary>
    /// Something that holds one string value.
    /// </summary>
    public interface IStringHolder {
        string Value{get; set;}
    }
}
