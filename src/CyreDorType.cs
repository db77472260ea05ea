/*
 * Serializable distribution types. Freemium is 0, so default values read as freemium.
 */
using System;

[Serializable]
public enum CyreDorType
{
    freemium = 0,

    paid = 1,
    free = 2
}
