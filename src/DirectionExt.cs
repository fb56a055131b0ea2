/*
 * Extension helpers on Direction: a test for left or right, and the opposite of each direction.
 */
using Microsoft.Xna.Framework;

namespace LeMangeurDEnfants.Core
{
  public static class DirectionExt
  {
    public static bool IsHorizontal(this Direction direction) => direction is Direction.Left or Direction.Right;

    public static Direction GetOpposite(this Direction direction)
    {
      // Any value outside the four named directions maps to Left.
      return direction switch
      {
        Direction.Left => Direction.Right,
        Direction.Up => Direction.Down,
        Direction.Right => Direction.Left,
        Direction.Down => Direction.Up,
        _ => Direction.Left
      };
    }
  }
}
