using System;
using System.Linq;
using System.Reflection;
using LeMangeurDEnfants.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Attributes;

namespace LeMangeurDEnfants.Tests
{
  /// <summary>
  /// Runs the game's scenes as the game does, one update at a time, with the given keys held.
  /// </summary>
  public static class Play
  {
    static Play()
    {
      // As in Program.Main: Configuration reads the display modes, which exist once a game does.
      Configuration.Apply(new FourEngineGame());
    }

    /// <summary>
    /// The window's surface showing the scene marked [Default].
    /// </summary>
    public static DrawingSurface Window()
    {
      var window = new DrawingSurface(Configuration.InnerResolution * new Point(Configuration.VisualScale));
      var scene = typeof(Configuration).Assembly.GetTypes().Single(x => x.IsDefined(typeof(DefaultAttribute)));
      window.Show((Scene) Activator.CreateInstance(scene));
      return window;
    }

    public static DrawingSurface Show<T>() where T : Scene, new()
    {
      var surface = new DrawingSurface(Configuration.InnerResolution);
      surface.NavigateTo<T>();
      return surface;
    }

    /// <summary>
    /// Updates at 60 frames a second for the given time.
    /// </summary>
    public static void Hold(DrawingSurface surface, double milliseconds, params Keys[] keys)
    {
      for (var time = 0d; time < milliseconds; time += 1000d / 60)
        Update(surface, 1000d / 60, keys);
    }

    public static void Update(DrawingSurface surface, double milliseconds, params Keys[] keys)
    {
      surface.OnUpdate(new UpdateEventArgs(new KeyboardState(keys), default, GamePadState.Default,
        GamePadState.Default, TimeSpan.FromMilliseconds(milliseconds)));
    }
  }
}
