// Stands in for MonoGame.FourEngine, the engine library that no registry serves: sprites drawn
// through MonoGame's SpriteBatch, sounds played through its SoundEffect, and framed animations.
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.FourEngine.Resources;

namespace MonoGame.FourEngine.Components
{
  public abstract class Component
  {
    public virtual void OnUpdate(UpdateEventArgs args)
    {
    }

    public virtual void Dispose()
    {
    }
  }

  /// <summary>
  /// Draws one frame of an image cut into frames of the definition's Size. The image is loaded
  /// when it is first drawn.
  /// </summary>
  public class SpriteComponent : Component
  {
    private readonly SpriteDefinition _definition;
    private Texture2D _texture;

    public SpriteComponent(SpriteDefinition definition)
    {
      _definition = definition;
    }

    public Point Frame { get; set; }
    public Point FrameCount => Assets.ImageSize(_definition.FileName) / Size;
    /// <summary>
    /// Draw order across the scene, low first.
    /// </summary>
    public int Layer { get; set; }
    public Point Position { get; set; }
    internal Point Size => _definition.Size;
    public event Action<SpriteDrawEventArgs> BeforeDraw;

    internal Texture2D Texture
    {
      set => _texture = value;
    }

    internal virtual void Draw(SpriteBatch batch)
    {
      Draw(batch, Position, Frame);
    }

    internal void Draw(SpriteBatch batch, Point position, Point frame)
    {
      _texture ??= Assets.Texture(batch.GraphicsDevice, _definition.FileName);
      var args = new SpriteDrawEventArgs {DestinationRectangle = new Rectangle(position, Size)};
      BeforeDraw?.Invoke(args);
      batch.Draw(_texture, args.DestinationRectangle, new Rectangle(frame * Size, Size), Color.White);
    }
  }

  public class SfxComponent : Component
  {
    private readonly SoundEffect _sound;

    public SfxComponent(string fileName)
    {
      _sound = SoundEffect.FromFile(Assets.PathOf(fileName));
    }

    public void Play()
    {
      _sound.Play();
    }

    public override void Dispose()
    {
      _sound.Dispose();
    }
  }
}

namespace MonoGame.FourEngine.Components.AnimationComponent
{
  /// <summary>
  /// Frames of a sprite sheet shown one after another, each for the same time.
  /// </summary>
  public class FramedAnimation
  {
    private FramedAnimation(Point[] frames, TimeSpan frameTime, bool loop)
    {
      Frames = frames;
      FrameTime = frameTime;
      Loop = loop;
    }

    internal Point[] Frames { get; }
    internal TimeSpan FrameTime { get; }
    internal bool Loop { get; }

    /// <summary>
    /// The columns of one row of the sheet, the end exclusive.
    /// </summary>
    public static FramedAnimation GenerateRange(Range columns, int row, int frameMilliseconds = 160, bool loop = true)
    {
      var frames = Enumerable.Range(columns.Start.Value, columns.End.Value - columns.Start.Value)
        .Select(x => new Point(x, row))
        .ToArray();
      return new FramedAnimation(frames, TimeSpan.FromMilliseconds(frameMilliseconds), loop);
    }
  }

  /// <summary>
  /// Plays one FramedAnimation at a time on a sprite; one that does not loop stops on its last
  /// frame.
  /// </summary>
  public class AnimationComponent : Component
  {
    private readonly SpriteComponent _sprite;
    private FramedAnimation _animation;
    private TimeSpan _elapsed;

    public AnimationComponent(SpriteComponent sprite)
    {
      _sprite = sprite;
    }

    public bool IsRunning { get; private set; }

    public void StartAnimation(FramedAnimation animation)
    {
      _animation = animation;
      _elapsed = TimeSpan.Zero;
      _sprite.Frame = animation.Frames[0];
      IsRunning = true;
    }

    public void StopAnimation()
    {
      IsRunning = false;
    }

    public override void OnUpdate(UpdateEventArgs args)
    {
      if (!IsRunning)
        return;

      _elapsed += args.DeltaTime;
      var index = (int) (_elapsed / _animation.FrameTime);
      if (index >= _animation.Frames.Length && !_animation.Loop)
      {
        IsRunning = false;
        index = _animation.Frames.Length - 1;
      }

      _sprite.Frame = _animation.Frames[index % _animation.Frames.Length];
    }
  }
}
