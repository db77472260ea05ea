using System;

namespace FullSerializer {
    /// <summary>
    /// Interface for AOT converters. These are more limited than general converters in that they
    /// explicitly work on a single model type. This limitation will allow us to strip out unneeded
    /// fsAotConverters in the build, which will greatly reduce code size.
    /// </summary>
    public interface fsIAotConverter {
        /// <summary>
        /// The model type that this converter will apply to.
        /// </summary>
        Type ModelType { get; }

        /// <summary>
        /// Version info for this AOT converter.
        /// </summary>
        fsAotVersionInfo VersionInfo { get; }
    }
}
