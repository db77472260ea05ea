namespace FullInspector {
    /// <summary>
    /// Interface for a type that provides an editor
    /// </summary>
    public interface tkCustomEditor {
        /// <summary>
        /// Returns the control editor to use to edit this value
        /// </summary>
        tkControlEditor GetEditor();
    }
}
