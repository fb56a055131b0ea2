/*
 * Fixes the game's logical drawing size at 320 by 240 pixels, sets the window resolution to that
 * size times VisualScale, and targets 60 frames per second.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.FourEngine;

namespace LeMangeurDEnfants.Core
{
  public class Configuration
  {
    public static readonly int VisualScale = 2;
    public static Point InnerResolution { get; private set; } //pixels

    public static void Apply(IFourEngineGame game)
    {
      var supportedDisplayModes = GraphicsAdapter.DefaultAdapter.SupportedDisplayModes.ToList();
      var displayMode = supportedDisplayModes
        .OrderByDescending(x => x.Width*x.Height)
        .FirstOrDefault();
      if (displayMode != null)
        game.Resolution = new Point(displayMode.Width, displayMode.Height);

      // InnerResolution is only set here, so scenes that read it in their constructors must be
      // created after Apply has run.
      InnerResolution = new Point(320, 240);
      // new Point(VisualScale) is (2, 2), so the component-wise product gives a 640 by 480 window.
      game.Resolution = InnerResolution*new Point(VisualScale);
      game.TargetFps = 60;
    }
  }
}
