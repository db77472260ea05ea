namespace FullInspector {
    /// <summary>
    /// Type definition that Full Inspector will use when processing
    /// settings plugins. Settings plugins are most usefully used when
    /// you need to automatically generated code.
    ///
    /// Process() will be called exactly once per editor session after
    /// the Settings Plugin has been *deserialized*.
    /// </summary>
    /// <remarks>
    /// No guarantees on additional calls to Process(). This may change in the
    /// future if Full Inspector uses a different event for serializing settings.
    /// </remarks>
    public interface fiSettingsProcessor {
        /// <summary>
        /// Keep Process repeatable, because work done here may already exist from an earlier call
        /// in the same session.
        /// </summary>
        void Process();
    }
}
