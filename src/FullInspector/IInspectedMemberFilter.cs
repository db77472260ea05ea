namespace FullInspector {
    /// <summary>
    /// Decides which inspected members are of interest.
    /// </summary>
    public interface IInspectedMemberFilter {
        /// <summary>
        /// Properties and methods are judged by separate overloads, so a filter must answer both.
        /// </summary>
        bool IsInterested(InspectedProperty property);
        bool IsInterested(InspectedMethod method);
    }
}
