/*
 * Serializable platform identifiers with fixed, non-sequential numbers, where unityeditor is 0.
 */
using System;

[Serializable]
public enum CyreDorPlatform
{
    unityeditor = 0,

    ios = 8,
    android = 11,

    wsa = 18,
    tvos = 31
}
