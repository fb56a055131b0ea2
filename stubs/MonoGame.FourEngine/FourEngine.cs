// Stands in for MonoGame.FourEngine, the engine library that no registry serves: the game loop,
// scenes, surfaces and input that the game calls, handed on to MonoGame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MonoGame.FourEngine.Attributes;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Interfaces;
using MonoGame.FourEngine.Resources;

namespace MonoGame.FourEngine
{
  public interface IFourEngineGame
  {
    Point Resolution { set; }
    int TargetFps { set; }
  }

  /// <summary>
  /// The window. It shows the scene marked [Default] in the program's assembly on a root surface
  /// the size of the window.
  /// </summary>
  public class FourEngineGame : Game, IFourEngineGame
  {
    private readonly GraphicsDeviceManager _graphics;
    private SpriteBatch _batch;
    private DrawingSurface _surface;
    private KeyboardState _keyboard;
    private GamePadState _gamePad;

    public FourEngineGame()
    {
      _graphics = new GraphicsDeviceManager(this);
    }

    public Point Resolution
    {
      set
      {
        _graphics.PreferredBackBufferWidth = value.X;
        _graphics.PreferredBackBufferHeight = value.Y;
      }
    }

    public int TargetFps
    {
      set => TargetElapsedTime = TimeSpan.FromSeconds(1d / value);
    }

    protected override void LoadContent()
    {
      _batch = new SpriteBatch(GraphicsDevice);
      _surface = new DrawingSurface(new Point(_graphics.PreferredBackBufferWidth, _graphics.PreferredBackBufferHeight));
      var scene = Assembly.GetEntryAssembly().GetTypes().First(x => x.IsDefined(typeof(DefaultAttribute)));
      _surface.Show((Scene) Activator.CreateInstance(scene));
    }

    protected override void Update(GameTime gameTime)
    {
      var keyboard = Keyboard.GetState();
      var gamePad = GamePad.GetState(PlayerIndex.One);
      _surface.OnUpdate(new UpdateEventArgs(keyboard, _keyboard, gamePad, _gamePad, gameTime.ElapsedGameTime));
      _keyboard = keyboard;
      _gamePad = gamePad;
    }

    protected override void Draw(GameTime gameTime)
    {
      _surface.Render(_batch, null);
    }
  }

  /// <summary>
  /// Anything a scene holds. Its components are updated, drawn and disposed with it.
  /// </summary>
  public class Entity : ICanTransform
  {
    public List<Component> Components { get; } = new List<Component>();
    public bool Visibility { get; set; } = true;

    public virtual void OnAttach(Scene scene)
    {
    }

    public virtual void OnUpdate(UpdateEventArgs args)
    {
      foreach (var component in Components)
        component.OnUpdate(args);
    }

    public virtual void Dispose()
    {
      foreach (var component in Components)
        component.Dispose();
    }
  }

  public class Scene
  {
    private readonly List<Entity> _entities = new List<Entity>();

    /// <summary>
    /// A copy, so that entities may add and remove entities while it is walked.
    /// </summary>
    public IEnumerable<Entity> Entities => _entities.ToList();
    public DrawingSurfaceBase DrawingSurface { get; internal set; }

    public void AddEntity(Entity entity)
    {
      _entities.Add(entity);
      entity.OnAttach(this);
    }

    public void RemoveEntity(Entity entity)
    {
      _entities.Remove(entity);
    }

    public virtual void OnUpdate(UpdateEventArgs args)
    {
      foreach (var entity in Entities)
        entity.OnUpdate(args);
    }

    public virtual void OnClear(ClearEventArgs args)
    {
    }

    /// <summary>
    /// The scene has left its surface: its entities let their resources go.
    /// </summary>
    public virtual void OnDetach(DrawingSurfaceBase surface)
    {
      foreach (var entity in _entities)
        entity.Dispose();
    }
  }

  /// <summary>
  /// Shows one scene at a time, updating it and drawing it.
  /// </summary>
  public abstract class DrawingSurfaceBase : Entity
  {
    protected DrawingSurfaceBase(Point size)
    {
      Width = size.X;
      Height = size.Y;
    }

    public int Width { get; }
    public int Height { get; }
    public Scene Scene { get; private set; }

    /// <summary>
    /// Shows the scene here, then detaches the one shown before.
    /// </summary>
    public void Show(Scene scene)
    {
      var previous = Scene;
      Scene = scene;
      scene.DrawingSurface = this;
      previous?.OnDetach(this);
    }

    public override void OnUpdate(UpdateEventArgs args)
    {
      base.OnUpdate(args);
      Scene.OnUpdate(args);
    }

    /// <summary>
    /// Draws the scene onto the target (null for the window): the surfaces in it first, then its
    /// visible sprites from the lowest Layer up.
    /// </summary>
    internal void Render(SpriteBatch batch, RenderTarget2D target)
    {
      var entities = Scene.Entities.Where(x => x.Visibility).ToList();
      foreach (var surface in entities.OfType<DrawingSurface>())
        surface.Render(batch);

      batch.GraphicsDevice.SetRenderTarget(target);
      var clear = new ClearEventArgs();
      Scene.OnClear(clear);
      batch.GraphicsDevice.Clear(clear.Color);
      batch.Begin(samplerState: SamplerState.PointClamp);
      foreach (var sprite in entities.SelectMany(x => x.Components.OfType<SpriteComponent>()).OrderBy(x => x.Layer))
        sprite.Draw(batch);
      batch.End();
    }
  }

  /// <summary>
  /// A surface that is an entity of another scene: its scene is drawn into its own picture, which
  /// is drawn onto the parent through Transformations.
  /// </summary>
  public class DrawingSurface : DrawingSurfaceBase
  {
    private readonly SpriteComponent _picture;
    private RenderTarget2D _target;

    public DrawingSurface(Point size) : base(size)
    {
      Components.Add(_picture = new SpriteComponent(new SpriteDefinition {Size = size}));
      _picture.BeforeDraw += args => Transformations.ForEach(x => x(args));
    }

    public List<Action<SpriteDrawEventArgs>> Transformations { get; } = new List<Action<SpriteDrawEventArgs>>();

    public void NavigateTo<T>() where T : Scene, new()
    {
      Show(new T());
    }

    internal void Render(SpriteBatch batch)
    {
      _picture.Texture = _target ??= new RenderTarget2D(batch.GraphicsDevice, Width, Height);
      Render(batch, _target);
    }
  }

  /// <summary>
  /// The input of one update, and the time since the one before.
  /// </summary>
  public class UpdateEventArgs : EventArgs
  {
    public UpdateEventArgs(KeyboardState keyboard, KeyboardState lastKeyboard, GamePadState gamePad,
      GamePadState lastGamePad, TimeSpan deltaTime)
    {
      Keyboard = new KeyboardInput(keyboard, lastKeyboard);
      GamePad = new GamePadInput(gamePad, lastGamePad);
      DeltaTime = deltaTime;
    }

    public KeyboardInput Keyboard { get; }
    public GamePadInput GamePad { get; }
    public TimeSpan DeltaTime { get; }
  }

  public class KeyboardInput
  {
    public KeyboardInput(KeyboardState now, KeyboardState last)
    {
      State = new InputStates<Keys>(now.IsKeyDown, last.IsKeyDown);
    }

    public InputStates<Keys> State { get; }
  }

  public class GamePadInput
  {
    public GamePadInput(GamePadState now, GamePadState last)
    {
      State = new InputStates<Buttons>(now.IsButtonDown, last.IsButtonDown);
      LeftStick = now.ThumbSticks.Left;
    }

    public InputStates<Buttons> State { get; }
    public Vector2 LeftStick { get; }
  }

  public class InputStates<T>
  {
    private readonly Func<T, bool> _isDown;
    private readonly Func<T, bool> _wasDown;

    public InputStates(Func<T, bool> isDown, Func<T, bool> wasDown)
    {
      _isDown = isDown;
      _wasDown = wasDown;
    }

    public InputState this[T key] => new InputState(_isDown(key), _wasDown(key));
  }

  /// <summary>
  /// HasClicked: down in this update, up in the one before.
  /// </summary>
  public readonly struct InputState
  {
    public InputState(bool isPressed, bool wasPressed)
    {
      IsPressed = isPressed;
      HasClicked = isPressed && !wasPressed;
    }

    public bool IsPressed { get; }
    public bool HasClicked { get; }
  }

  public class ClearEventArgs : EventArgs
  {
    public Color Color { get; set; } = Color.Black;
  }

  public class SpriteDrawEventArgs : EventArgs
  {
    public Rectangle DestinationRectangle { get; set; }
  }
}

namespace MonoGame.FourEngine.Attributes
{
  /// <summary>
  /// Marks the scene that the game shows first.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class DefaultAttribute : Attribute
  {
  }
}

namespace MonoGame.FourEngine.Interfaces
{
  /// <summary>
  /// What a camera can be attached to: its sprites are moved by the camera when drawn.
  /// </summary>
  public interface ICanTransform
  {
    List<Component> Components { get; }
  }
}

namespace MonoGame.FourEngine.Extensions
{
  public static class EntityExtensions
  {
    public static IEnumerable<T> Filter<T>(this IEnumerable<Entity> entities) => entities.OfType<T>();
  }
}
