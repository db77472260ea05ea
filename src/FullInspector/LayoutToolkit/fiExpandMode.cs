namespace FullInspector.LayoutToolkit {
    /// <summary>
    /// Describes how an element should change size when the user changes the size of the window.
    /// </summary>
    public enum fiExpandMode {
        /// <summary>
        /// Expand the element to fit the entire space available.
        /// </summary>
        Expand,
        /// <summary>
        /// Keep the element the same absolute size.
        /// </summary>
        Fixed
    }
}
