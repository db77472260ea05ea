namespace FullInspector {
    /// <summary>
    /// An attribute that provides an ordering value.
    /// </summary>
    public interface IInspectorAttributeOrder {
        /// <summary>
        /// Order is a double, so an entry can sit between others. For example, 1.5 falls between 1
        /// and 2.
        /// </summary>
        double Order { get; }
    }
}
