/*
 * Serializable store identifiers. Values are explicit, so appletv is 4 despite its position.
 */
using System;

[Serializable]
public enum CyreDorStore
{
    std = 1,

    apple = 2,
    google = 3,
    amazon = 5,

    appletv = 4
}
