using System;

[Serializable]
public enum CyreDorBrand
{
    /// <summary>
    /// The values have gaps, and nothing is 0, so default(CyreDorBrand) matches no member.
    /// </summary>
    ALVEVAN = 1,
    BELDERO = 2,
    WOOOW = 3,
    PUBLISHER = 6
}
