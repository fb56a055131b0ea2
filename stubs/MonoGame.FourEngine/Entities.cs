// Stands in for MonoGame.FourEngine, the engine library that no registry serves: the kinds of
// entity that the game builds on.
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Components.AnimationComponent;
using MonoGame.FourEngine.Interfaces;
using MonoGame.FourEngine.Resources;

namespace MonoGame.FourEngine.Entities
{
  /// <summary>
  /// An entity drawn by one sprite, made from SpriteDefinition while the entity is built, and
  /// animated by one AnimationComponent.
  /// </summary>
  public abstract class BasicEntity : Entity
  {
    protected BasicEntity()
    {
      Components.Add(SpriteComponent = new SpriteComponent(SpriteDefinition));
      Components.Add(AnimationComponent = new AnimationComponent(SpriteComponent));
    }

    protected abstract SpriteDefinition SpriteDefinition { get; }
    public SpriteComponent SpriteComponent { get; }
    public AnimationComponent AnimationComponent { get; }

    public virtual Point Position
    {
      get => SpriteComponent.Position;
      set => SpriteComponent.Position = value;
    }

    public Point Frame
    {
      get => SpriteComponent.Frame;
      set => SpriteComponent.Frame = value;
    }

    public int Width => SpriteComponent.Size.X;
    public int Height => SpriteComponent.Size.Y;
  }

  public class ComponentWrapper<T> : Entity where T : SpriteComponent
  {
    public ComponentWrapper(T component)
    {
      Components.Add(Component = component);
    }

    public T Component { get; }

    public Point Position
    {
      get => Component.Position;
      set => Component.Position = value;
    }
  }

  /// <summary>
  /// A map object that draws nothing: a place and a size.
  /// </summary>
  public class ComponentWrapper : Entity
  {
    public Point Position { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
  }

  /// <summary>
  /// Draws Text at Position in a bitmap font. Each character is the cell of its index in the
  /// Alphabet and advances by its width in the WidthMap, or by a whole cell where it has none; a
  /// character outside the alphabet, such as the space, draws nothing. "\r\n" starts a new line one
  /// cell lower.
  /// </summary>
  public abstract class TextEntity : Entity
  {
    protected TextEntity()
    {
      Components.Add(new TextSprite(this, FontDefinition));
    }

    protected abstract FontDefinition FontDefinition { get; }
    public string Text { get; set; }
    public Point Position { get; set; }

    private class TextSprite : SpriteComponent
    {
      private readonly TextEntity _entity;
      private readonly FontDefinition _font;
      private int _columns;

      public TextSprite(TextEntity entity, FontDefinition font) : base(font)
      {
        _entity = entity;
        _font = font;
      }

      internal override void Draw(SpriteBatch batch)
      {
        if (_columns == 0)
          _columns = FrameCount.X;
        var lines = (_entity.Text ?? "").Split("\r\n");
        for (var line = 0; line < lines.Length; line++)
        {
          var x = 0;
          foreach (var character in lines[line])
          {
            var index = _font.Alphabet.IndexOf(character);
            if (index >= 0)
              Draw(batch, _entity.Position + new Point(x, line * Size.Y), new Point(index % _columns, index / _columns));
            x += _font.WidthMap.Where(w => w.Value.Contains(character)).Select(w => w.Key).DefaultIfEmpty(Size.X).First();
          }
        }
      }
    }
  }

  /// <summary>
  /// Position is the top-left corner of the view: what the camera is attached to is drawn moved by
  /// minus Position.
  /// </summary>
  public class CameraEntity : Entity
  {
    public Point Position { get; set; }

    /// <summary>
    /// Covers the sprites that the target has now; one added later is hooked to Transform by hand.
    /// </summary>
    public void AttachTo(ICanTransform target)
    {
      foreach (var sprite in target.Components.OfType<SpriteComponent>())
        sprite.BeforeDraw += Transform;
    }

    public void Transform(SpriteDrawEventArgs args)
    {
      args.DestinationRectangle = new Rectangle(args.DestinationRectangle.Location - Position, args.DestinationRectangle.Size);
    }
  }
}
