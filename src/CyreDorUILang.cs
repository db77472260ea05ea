/*
 * Serializable UI languages. Regional variants are numbered as the base value times 100 plus an
 * index, so es_mx is 501.
 */
using System;

[Serializable]
public enum CyreDorUILang
{
    none = 0,

    en = 1,
    ru = 2,
    ja = 3,

    fr = 4,
    es = 5,
    it = 6,
    pt = 7,
    de = 8,

    zh = 9,
    ko = 10,
    tr = 11,
    uk = 12,

    en_gb = 101,
    /// <summary>
    /// Implicitly 102.
    /// </summary>
    en_au,

    es_mx = 501, 

    pt_br = 701,

    de_at = 801,

    zh_tw = 901
}
