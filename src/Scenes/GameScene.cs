/*
 * Main play scene. It loads the tile map, collects the walls and the boss from it, computes the
 * map's bounding rectangle, and attaches the camera to every transformable map entity. On each
 * update it shifts the background by how far the boss has moved across and down the map. It also
 * eases the camera toward the CameraPosition marker nearest the boss, or toward the boss itself,
 * so that point sits at the centre of the screen. F5 or the Back button navigates to GameScene
 * again, and Win moves on to the outro.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LeMangeurDEnfants.Core.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Entities;
using MonoGame.FourEngine.Extensions;
using MonoGame.FourEngine.Interfaces;
using MonoGame.FourEngine.Tiled;

namespace LeMangeurDEnfants.Core.Scenes
{
  public class GameScene : Scene
  {
    #region Properties

    public static readonly Point TileSize = new Point(16);
    private Vector2 _cameraPosition;
    public Background Background { get; }
    public CameraEntity Camera { get; }
    public List<Wall> Walls { get; }
    public BigBoss BigBoss { get; }
    public Rectangle MapBorder { get; }

    #endregion

    #region Constructor
    public GameScene()
    {
      AddEntity(Background = new Background());
      AddEntity(Camera = new CameraEntity());

      var entities = this.AddMap(new Map(Resources.Maps.Map0), 0).ToList();

      Walls = entities.Filter<Wall>().ToList();
      BigBoss = entities.Filter<BigBoss>().FirstOrDefault();
      var tiledEntities = entities.Filter<TiledEntity>().ToList();
      // MapBorder runs from the smallest left and top to the largest right and bottom edge of the
      // tiled entities; Min and Max throw on a map with no TiledEntity.
      MapBorder = new Rectangle(
        tiledEntities.Min(x => x.Position.X),
        tiledEntities.Min(x => x.Position.Y),
        tiledEntities.Max(x => x.Position.X + x.Width) - tiledEntities.Min(x => x.Position.X),
        tiledEntities.Max(x => x.Position.Y + x.Height) - tiledEntities.Min(x => x.Position.Y));

      // Offsets from the inner resolution put the indicator at (302, 225).
      AddEntity(new IndicatorPistol {Position = Configuration.InnerResolution - new Point(18, 15)});

      foreach (var transformable in entities.Filter<ICanTransform>())
      {
        Camera.AttachTo(transformable);
      }

      // Starting at the target means the smoothing in CenterCamera does not slide in from the
      // default position; without a boss, the camera keeps its default position.
      if (BigBoss != null) Camera.Position = CalculateOptimalCameraPosition();
      // The smoothed position is kept as floats so that the 5% steps are not lost to integer
      // rounding between frames.
      _cameraPosition = Camera.Position.ToVector2();
    }
    #endregion

    public override void OnUpdate(UpdateEventArgs args)
    {
      base.OnUpdate(args);

      ParallaxBackground();
      CenterCamera();

      if (args.Keyboard.State[Keys.F5].HasClicked || args.GamePad.State[Buttons.Back].HasClicked)
      {
        // The cast yields null when the scene is not hosted on a DrawingSurface, and then no
        // navigation happens.
        Restart();
      }
    }

    public void Restart()
    {
      (DrawingSurface as DrawingSurface)?.NavigateTo<GameScene>();
    }

    public void Win()
    {
      (DrawingSurface as DrawingSurface)?.NavigateTo<OutroScene>();
    }

    private void ParallaxBackground()
    {
      if (BigBoss == null)
        return;

      double offsetX = BigBoss.Position.X - MapBorder.Left;
      double offsetY = BigBoss.Position.Y - MapBorder.Top;
      var ratioX = offsetX / MapBorder.Width;
      var ratioY = offsetY / MapBorder.Height;
      if (ratioX < 0) ratioX = 0;
      if (ratioX > 1) ratioX = 0;
      if (ratioY < 0) ratioY = 0;
      if (ratioY > 1) ratioY = 0;

      // The factor is 1 with the boss at the top-left and falls toward 0 toward the bottom-right;
      // ratios 0.5 and 0.5 give 0.5, which sets a background Y of 30.
      var factor = 1 - (ratioX + ratioY) / 2;
      Background.Position = new Point(0, (int)(Background.LimitY * factor));
    }

    private void CenterCamera()
    {
      if (BigBoss == null)
        return;

      var target = CalculateOptimalCameraPosition();
      // Each frame covers 5% of the remaining distance: moving from 0 toward 100 gives 5, then
      // 9.75, then 14.26.
      _cameraPosition = _cameraPosition * 0.95f + target.ToVector2() * 0.05f;
      Camera.Position = _cameraPosition.ToPoint();
    }

    private Point CalculateOptimalCameraPosition()
    {
      // Picks the CameraPosition entity with the smallest Euclidean distance to the boss; with
      // none, the boss position itself is used.
      var position = Entities.Filter<CameraPosition>()
        .OrderBy(x => Math.Abs((x.Position.ToVector2() - BigBoss.Position.ToVector2()).Length()))
        .FirstOrDefault()?.Position ?? BigBoss.Position;
      // Subtracting half the inner resolution, (160, 120), turns the centre point into the
      // camera's top-left.
      return position - new Point(Configuration.InnerResolution.X / 2, Configuration.InnerResolution.Y / 2);
    }

    public override void OnClear(ClearEventArgs args)
    {
      args.Color = Color.DarkBlue;
    }
  }
}
