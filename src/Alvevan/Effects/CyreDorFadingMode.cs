/*
 * Serializable fading modes: in and out, each with a continued variant.
 */
using System;

namespace Alvevan.Effects
{
    [Serializable]
    public enum CyreDorFadingMode
    {
        In,
        InContinued,

        Out,
        OutContinued
    }
}
