/*
 * Serializable stamp action kinds and a state struct with enabled and show flags.
 */
using System;

using UnityEngine;

[Serializable]
public enum CPStampAction {
    None,

    Enabled,
    Show,

    RemoteUpdateData
}

[Serializable]
public struct CPStampState {
    public bool enabled;
    public bool show;
}
