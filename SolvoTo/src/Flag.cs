namespace SolvoTo {
    /// <summary>
    /// A counter read as a condition: true while it is above zero, e.g. while an Interlock is alive.
    /// </summary>
    public class Flag : Counter {
        public static implicit operator bool(Flag f){
            return f.Value != 0;
        }
    }
}
