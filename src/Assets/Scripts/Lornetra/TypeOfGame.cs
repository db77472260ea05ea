/*
 * Game type enum starting at 1, so the zero default names no type.
 */
namespace Assets.Scripts.Lornetra
{
    public enum TypeOfGame
    {
        DefaultGame = 1,
        BalloonsGame,
        CloudGame,
        JellyGame,
        JellyDifMovementGame
    }
}
