namespace FullInspector {
    /// <summary>
    /// Basic logical operation.
    /// </summary>
    public enum fiLogicalOperator {
        /// <summary>
        /// AND is 0, so it is the default operator.
        /// </summary>
        AND,
        OR
    }
}
