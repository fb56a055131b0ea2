/*
 * Two-layer backdrop entity whose layers both sit at the lowest possible layer value. Setting
 * Position moves the first layer by the negated vertical offset and the second by the offset minus
 * LimitY, so a change in Position.Y slides the two layers in opposite directions.
 */
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Resources;

namespace LeMangeurDEnfants.Core.Entities
{
  public class Background : Entity
  {
    public const int LimitY = 60;

    public readonly SpriteComponent Layer1Component;
    public readonly SpriteComponent Layer2Component;

    protected static readonly Point Size = new Point(320, 320);
    /// <summary>
    /// These properties build a new definition on every read.
    /// </summary>
    protected static SpriteDefinition Layer1Definition => new SpriteDefinition {FileName = Resources.Sprites.Background.Layer1, Size = Size};
    protected static SpriteDefinition Layer2Definition => new SpriteDefinition { FileName = Resources.Sprites.Background.Layer2, Size = Size };

    private Point _position;
    
    public Point Position
    {
      get => _position;
      // The assignment expression yields the new value, so the field is stored before the layers
      // are moved.
      set => OnPositionChanged(_position = value);
    }

    public Background()
    {
      Components.Add(Layer1Component = new SpriteComponent(Layer1Definition));
      Components.Add(Layer2Component = new SpriteComponent(Layer2Definition));
      // Setting Position runs OnPositionChanged, which needs both components to have been created
      // first.
      Position = Point.Zero;
      Layer1Component.Layer = int.MinValue;
      Layer2Component.Layer = int.MinValue;
    }

    protected virtual void OnPositionChanged(Point position)
    {
      Layer1Component.Position = new Point(position.X, -position.Y);
      // Position.Y 60 puts layer 1 at Y -60 and layer 2 at Y 0; Position.Y 0 puts layer 1 at 0 and
      // layer 2 at -60.
      Layer2Component.Position = new Point(position.X, position.Y - LimitY);
    }
  }
}
