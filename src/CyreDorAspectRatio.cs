/*
 * Serializable aspect ratios: Aspect4by3 is 0, while 5:4 and others are negative.
 */
using System;
using UnityEngine;

[Serializable]
public enum CyreDorAspectRatio
{
    AspectOthers = -2,

    Aspect5by4 = -1,
    Aspect4by3 = 0,
    Aspect3by2,
    Aspect16by10,
    Aspect16by9
}
