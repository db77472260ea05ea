using UnityEngine;

/// <summary>
/// The store's in-app review prompt.
/// </summary>
public static class ReviewRequestProxy
{
    /// <summary>
    /// True where the store has a review prompt: on phones and tablets.
    /// </summary>
    public static bool CanRequestReview()
    {
        return Application.isMobilePlatform;
    }
}
