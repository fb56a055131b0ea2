/*
 * Creates the game window, applies configuration to it, then runs it.
 */
using MonoGame.FourEngine;

namespace LeMangeurDEnfants.Core
{
  public static class Program
  {
    public static void Main()
    {
      using var game = new FourEngineGame();
      Configuration.Apply(game);
      game.Run();
    }
  }
}
