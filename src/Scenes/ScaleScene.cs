/*
 * Default root scene. It hosts a DrawingSurface at the inner resolution that starts on StartScene,
 * and a transformation stretches that surface's output to the full size of the surface this scene
 * draws on.
 */
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Attributes;

namespace LeMangeurDEnfants.Core.Scenes
{
  [Default]
  public class ScaleScene : Scene
  {
    public DrawingSurface GameSurface { get; private set; }

    public ScaleScene()
    {
      AddEntity(GameSurface = new DrawingSurface(Configuration.InnerResolution));
      // Later scenes navigate through the surface that hosts them, which is this one, so all of
      // them render at the inner resolution.
      GameSurface.NavigateTo<StartScene>();

      GameSurface.Transformations.Add(ScaleField);
    }

    private void ScaleField(SpriteDrawEventArgs args)
    {
      args.DestinationRectangle = new Rectangle(0, 0, DrawingSurface.Width, DrawingSurface.Height);
    }
  }
}
