using System.Collections.Generic;

namespace FullInspector {
    /// <summary>
    /// Type constraint for collections that can provide runtime attributes for
    /// their elements.
    /// </summary>
    public interface fiICollectionAttributeProvider {
        /// <summary>
        /// Get an enumerator for all serialized attributes
        /// </summary>
        IEnumerable<object> GetAttributes();
    }
}
