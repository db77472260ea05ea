namespace FullSerializer {
    /// <summary>
    /// Describes the type of serialization that a user has applied onto the given
    /// object; this is used by serialization providers to adjust what is and what
    /// is not serialized.
    /// </summary>
    public enum fsMemberSerialization {
        /// <summary>
        /// Only members that are explicitly marked are serialized
        /// </summary>
        OptIn,

        /// <summary>
        /// All members are serialized except those explicitly marked to be ignored
        /// </summary>
        OptOut,

        /// <summary>
        /// The member declaration default is controlling this object
        /// </summary>
        Default
    }
}
