/*
 * Language data flag enum whose only member, DISABLED, is bit 0x1.
 */
using UnityEngine;

namespace I2.Loc
{
    public enum eLanguageDataFlags { DISABLED = 0x1 }
}
