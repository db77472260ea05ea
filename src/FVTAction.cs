/*
 * Serializable action kinds: none, create or close a UI view, or open an app.
 */
using System;

using UnityEngine;

using Alvevan.Effects;

[Serializable]
public enum FVTAction {
    None,

    CreateUIView,
    CloseUIView,

    OpenApp
}
