/*
 * Four movement headings; Follower adds one to each value's order when it starts its animation.
 */
namespace LeMangeurDEnfants.Core
{
    public enum Direction
    {
        Left,
        Up,
        Right,
        Down
    }
}
