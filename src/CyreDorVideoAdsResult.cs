/*
 * Serializable video ad results: reject is -1, and failed is the zero default.
 */
using System;

[Serializable]
public enum CyreDorVideoAdsResult
{
    reject = -1,

    failed = 0,
    skipped = 1,
    finished = 2,
}
