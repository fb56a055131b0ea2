/*
 * Base for map objects that are placed and hit-tested by their centre rather than their top-left
 * corner. Subclasses supply the sprite file and size. The base converts between centre and corner,
 * keeps the scene it was attached to, and on each update sets the sprite's layer to its bottom
 * edge Y, so objects are ordered by how far down they stand.
 */
using System;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Entities;
using MonoGame.FourEngine.Resources;

namespace LeMangeurDEnfants.Core.Entities
{
  public abstract class BaseObject : BasicEntity
  {
    public override Point Position
    {
      get => base.Position + HalfSize;
      // Setting centre (100, 50) with HalfSize (8, 12) stores corner (92, 38).
      set => base.Position = (value - HalfSize);
    }
    public abstract string FileName { get; }
    public abstract Point Size { get; }
    protected override SpriteDefinition SpriteDefinition => new SpriteDefinition {FileName = FileName, Size = Size};
    public virtual Point HalfSize { get; }
    protected Scene Scene { get; private set; }

    public BaseObject()
    {
      // Size is a virtual call made during base construction, so overrides must not depend on the
      // subclass constructor; Size (16, 24) gives HalfSize (8, 12).
      HalfSize = new Point(Size.X / 2, Size.Y / 2);
    }

    public virtual bool Collide(Point dot)
    {
      // Position is the centre here, so the rectangle starts half a size up and left of it.
      var rect = new Rectangle(Position - HalfSize, new Point(Width, Height));
      return rect.Contains(dot);
    }

    public override void OnAttach(Scene scene)
    {
      base.OnAttach(scene);
      Scene = scene;
    }

    public override void OnUpdate(UpdateEventArgs args)
    {
      base.OnUpdate(args);
      // Position.Y + HalfSize.Y is the sprite's bottom edge.
      SpriteComponent.Layer = Position.Y + HalfSize.Y;
    }
  }
}
