/*
 * Wraps a single SpriteComponent, built from a file name and a size, so that a plain image can be
 * added to a scene as an entity; the scenes use it for full-screen backdrops and text banners.
 */
using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Entities;
using MonoGame.FourEngine.Resources;

namespace LeMangeurDEnfants.Core.Entities
{
  public class AutoSprite : ComponentWrapper<SpriteComponent>
  {
    public AutoSprite(string fileName, Point size) : base(CreateComponent(fileName, size)) { }

    private static SpriteComponent CreateComponent(string fileName, Point size)
    {
      return new SpriteComponent(new SpriteDefinition
      {
        FileName = fileName,
        Size = size
      });
    }
  }
}
