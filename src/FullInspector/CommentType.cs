namespace FullInspector {
    /// <summary>
    /// The kind of comment to display.
    /// </summary>
    public enum CommentType {
        /// <summary>
        /// None is 0, so it is the default comment kind.
        /// </summary>
        None,
        Info,
        Warning,
        Error
    }
}
