namespace FullInspector {
    /// <summary>
    /// This context is internal, but it's definition is exposed publicly because custom
    /// IEditor implementations need to be aware of it.
    /// </summary>
    public interface tkContextLabelRequest {
        /// <summary>
        /// Label has a setter, so editors can replace the label that is shown.
        /// </summary>
        UnityEngine.GUIContent Label { get; set; }
    }
}
