/*
 * Plays the GameScene level and checks its rules: the map and camera as loaded, how the hero turns
 * and moves, and how he fails on walls, the map's edge, his own trail, a guard's sight and gates.
 * It also covers the pistol, button plates, the exit and guard paths. Each test starts a fresh
 * level with Start, drives it with timed updates and held keys, and reads the outcome from
 * positions, frames and the scene's entities.
 */
using System;
using System.Linq;
using LeMangeurDEnfants.Core;
using LeMangeurDEnfants.Core.Entities;
using LeMangeurDEnfants.Core.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Extensions;
using Xunit;

namespace LeMangeurDEnfants.Tests
{
  public class LevelTests
  {
    /// <summary>
    /// The frame, column 1 of row 0, that marks a hero or follower who has failed; tests detect
    /// failure by comparing Frame with it.
    /// </summary>
    private static readonly Point Failed = new Point(1, 0);

    /// <summary>
    /// Each call shows a new GameScene, so no test sees another's level.
    /// </summary>
    private static (DrawingSurface Surface, GameScene Level, BigBoss Hero) Start()
    {
      var surface = Play.Show<GameScene>();
      var level = (GameScene) surface.Scene;
      return (surface, level, level.BigBoss);
    }

    [Fact]
    public void TheLevelLoadsItsMapAndTheCameraEasesTowardTheMarkerNearestTheHero()
    {
      var (surface, level, hero) = Start();
      Assert.Equal(new Rectangle(0, 0, 640, 480), level.MapBorder);
      Assert.Equal(4, level.Walls.Count);
      Assert.Equal(new Point(40, 56), hero.Position);
      Assert.Equal(2, level.Entities.Filter<Prisoner>().Count());
      Assert.Equal(1, level.Entities.Filter<Gate>().Single().Kind);
      Assert.Equal(Point.Zero, level.Camera.Position);

      level.AddEntity(new CameraPosition {Position = hero.Position});
      // The target is (40 - 160, 56 - 120) = (-120, -64); 5% of that from (0, 0) is (-6, -3.2),
      // which lands on (-6, -3).
      Play.Update(surface, 16);
      // 5% of the way to the new marker, less half the view: (40 - 160, 56 - 120).
      Assert.Equal(new Point(-6, -3), level.Camera.Position);
      Assert.Equal(54, level.Background.Position.Y);
      // With no pistol picked up, the pistol icon stays hidden.
      Assert.False(level.Entities.Filter<IndicatorPistol>().Single().Visibility);
    }

    [Fact]
    public void TheHeroTurnsOnlyAcrossHisWayAndAfterTheLastTurnHasRun384Ms()
    {
      var (surface, _, hero) = Start();
      Play.Update(surface, 16, Keys.Right);
      Assert.Equal(Direction.Right, hero.CurrentDirection);
      // Left is opposite to Right, so holding it for 500 ms never turns him.
      Play.Hold(surface, 500, Keys.Left);
      Assert.Equal(Direction.Right, hero.CurrentDirection);

      // Down crosses his way, and 16 + 500 = 516 ms have passed since the last turn, over 384, so
      // he turns at once.
      Play.Update(surface, 16, Keys.Down);
      Assert.Equal(Direction.Down, hero.CurrentDirection);
      // Only 16 + 300 = 316 ms have passed since the turn to Down, under 384, so Left is not taken
      // yet.
      Play.Hold(surface, 300, Keys.Left);
      Assert.Equal(Direction.Down, hero.CurrentDirection);
      // The Left asked for earlier is taken once 316 + 100 = 416 ms have passed, though no key is
      // given in this hold.
      Play.Hold(surface, 100);
      Assert.Equal(Direction.Left, hero.CurrentDirection);
    }

    [Fact]
    public void TheKeysSteerTheHeroIntoAWallThatFailsHimAndF5ReloadsTheLevel()
    {
      var (surface, level, hero) = Start();
      Play.Hold(surface, 1000, Keys.S);
      Assert.Equal(40, hero.Position.X);
      // From Y 56, one second of S moves him down about 31 to 32 pixels, with X unchanged.
      Assert.InRange(hero.Position.Y, 87, 88);

      // Down the left edge into the wall beside the exit room's gate.
      Play.Hold(surface, 9000, Keys.S);
      Assert.Equal(Failed, hero.Frame);
      var frozen = hero.Position;
      // Once failed he no longer moves, so D leaves his position as it was.
      Play.Hold(surface, 500, Keys.D);
      Assert.Equal(frozen, hero.Position);
      // His edge, Y + 5 + PhysicalRadius, stops at 352 or 353, where the wall holds him.
      Assert.InRange(frozen.Y + 5 + BigBoss.PhysicalRadius, 352, 353);

      Play.Update(surface, 16, Keys.F5);
      // Reloading builds a new GameScene, so NotSame tells a reload apart from the old level still
      // being shown.
      Assert.NotSame(level, Assert.IsType<GameScene>(surface.Scene));
    }

    [Fact]
    public void LeavingTheMapFailsTheHeroAndHisWholeChain()
    {
      var (surface, level, hero) = Start();
      // A prisoner on the hero's spot joins him at once, so leaving the map fails both.
      level.AddEntity(new Prisoner {Position = hero.Position});
      Play.Hold(surface, 2000, Keys.Left);

      var follower = Assert.IsType<Follower>(hero.NextFollower);
      // Two seconds to the left from X 40 end at X 3, where the edge fails him.
      Assert.Equal(new Point(3, 56), hero.Position);
      Assert.Equal(Failed, hero.Frame);
      Assert.Equal(Failed, follower.Frame);
    }

    [Fact]
    public void PrisonersJoinTheEndOfTheChainWhichTurnsWhereTheHeroTurnedAndHisTrailFailsHim()
    {
      var (surface, level, hero) = Start();
      level.AddEntity(new Prisoner {Position = hero.Position});
      Play.Hold(surface, 1000, Keys.Right);
      level.AddEntity(new Prisoner {Position = hero.Position});
      Play.Hold(surface, 800, Keys.Right);
      var first = Assert.IsType<Follower>(hero.NextFollower);
      var second = Assert.IsType<Follower>(first.NextFollower);
      Assert.Null(second.NextFollower);
      // The count stays at the map's two prisoners, so each prisoner that joins the chain leaves
      // the level as a Prisoner.
      Assert.Equal(2, level.Entities.Filter<Prisoner>().Count());

      Play.Update(surface, 16, Keys.Down);
      var turn = hero.Position;
      // A tight loop back across the row the chain is still walking.
      Play.Hold(surface, 400, Keys.Left);
      Play.Hold(surface, 1400, Keys.Up);
      // The first follower turned where the hero did: it has the turn's X and is already below it.
      Assert.Equal(turn.X, first.Position.X);
      Assert.True(first.Position.Y > turn.Y);
      // Crossing his own trail fails the hero and the whole chain, down to the last follower.
      Assert.Equal(Failed, hero.Frame);
      Assert.Equal(Failed, second.Frame);
    }

    [Fact]
    public void AGuardWalksAndWaitsAlongHisPathAndStartsItAgain()
    {
      var (surface, level, _) = Start();
      var guard = level.Entities.Filter<Enemy>().First();
      // Path "R5,0 T1500 L-5,0 T1500" from (420, 56), at 24 pixels a second.
      Play.Hold(surface, 3500);
      Assert.Equal(new Point(6, (int) Direction.Right), guard.Frame);
      var end = guard.Position;
      // From 420 to about 500 is 80 pixels, 3.33 s at 24 pixels a second, so after 3.5 s he stands
      // at the end and shows frame column 6 facing right.
      Assert.InRange(end.X, 500, 501);
      Play.Hold(surface, 1400);
      // He is still inside his 1500 ms wait, so he has not moved.
      Assert.Equal(end, guard.Position);

      Play.Hold(surface, 3500);
      Assert.Equal(new Point(6, (int) Direction.Left), guard.Frame);
      // The walk back covers the same 80 pixels to X 420, facing left.
      Assert.Equal(420, guard.Position.X);
      Play.Hold(surface, 2000);
      Assert.Equal(Direction.Right, guard.CurrentDirection);
      // After the second wait the path starts again from its first step, facing right and a little
      // past 420.
      Assert.InRange(guard.Position.X, 425, 445);
    }

    [Fact]
    public void AGuardWhoSeesTheHeroOrAFollowerShowsTheMarkAndTheRunFails()
    {
      var (surface, level, hero) = Start();
      // Path "U0,-1" has the guard face up, toward the hero 40 pixels above him.
      var guard = new Enemy {Position = hero.Position + new Point(0, 40), Path = "U0,-1"};
      level.AddEntity(guard);
      Play.Update(surface, 16);
      // The guard gains a second sprite, the mark that he has seen someone.
      Assert.Equal(2, guard.Components.OfType<SpriteComponent>().Count());
      Assert.Equal(Failed, hero.Frame);

      (surface, level, hero) = Start();
      level.AddEntity(new Prisoner {Position = hero.Position});
      Play.Hold(surface, 1000, Keys.Right);
      var follower = (Follower) hero.NextFollower;
      // A guard who sees only the follower still fails the hero and the follower.
      level.AddEntity(new Enemy {Position = follower.Position + new Point(0, 40), Path = "U0,-1"});
      Play.Update(surface, 16);
      Assert.Equal(Failed, hero.Frame);
      Assert.Equal(Failed, follower.Frame);

      // The armed hero faces a guard who sees him first: the guard dies, and the follower
      // behind the hero, in the guard's sight too, raises no alarm.
      (surface, level, hero) = Start();
      level.AddEntity(new Prisoner {Position = hero.Position});
      Play.Hold(surface, 1000, Keys.Down);
      level.AddEntity(new Pistol {Position = hero.Position});
      Play.Update(surface, 16);
      guard = new Enemy {Position = hero.Position + new Point(0, 40), Path = "U0,-1"};
      level.AddEntity(guard);
      // The guard looks before the hero shoots, as in a map that lists the guard first.
      level.RemoveEntity(hero);
      level.AddEntity(hero);
      Play.Update(surface, 16);
      // Frame column 7 facing up is the dead guard, and a single sprite means no mark was raised.
      Assert.Equal(new Point(7, (int) Direction.Up), guard.Frame);
      Assert.Single(guard.Components.OfType<SpriteComponent>());
      Assert.NotEqual(Failed, hero.Frame);
    }

    [Fact]
    public void TheArmedHeroShootsOneGuardInHisLineOfFireAndThePistolIsSpent()
    {
      var (surface, level, hero) = Start();
      var icon = level.Entities.Filter<IndicatorPistol>().Single();
      var pistol = new Pistol {Position = hero.Position};
      level.AddEntity(pistol);
      // 50 ms on the pistol is enough to pick it up: it leaves the level and its icon shows.
      Play.Hold(surface, 50);
      Assert.True(hero.HasPistol);
      Assert.True(icon.Visibility);
      Assert.DoesNotContain(pistol, level.Entities);

      // Above the hero, who faces up, and looking away from him; one beside the line of fire is
      // not hit.
      var beside = new Enemy {Position = hero.Position - new Point(20, 36), Path = "U0,-1"};
      level.AddEntity(beside);
      Play.Update(surface, 16);
      // Offset 20 pixels to the left, this guard is outside the line of fire, so he is not hit and
      // the pistol stays loaded.
      Assert.NotEqual(7, beside.Frame.X);
      Assert.True(hero.HasPistol);

      var guard = new Enemy {Position = hero.Position - new Point(8, 36), Path = "U0,-1"};
      level.AddEntity(guard);
      Play.Update(surface, 16);
      Assert.Equal(new Point(7, (int) Direction.Up), guard.Frame);
      // Offset only 8 pixels to the left, this guard is in the line and is hit; the shot leaves
      // five Blood entities.
      Assert.Equal(5, level.Entities.Filter<Blood>().Count());
      Assert.False(hero.HasPistol);
      Assert.False(icon.Visibility);

      var next = new Enemy {Position = guard.Position, Path = "U0,-1"};
      level.AddEntity(next);
      Play.Update(surface, 16);
      // A guard in the same spot is not hit, since the pistol has no shot left.
      Assert.NotEqual(7, next.Frame.X);
    }

    [Fact]
    public void AButtonPlateOpensTheGatesOfItsKindAndAGateFailsTheHero()
    {
      var (surface, level, hero) = Start();
      var other = new Gate {Position = new Point(200, 200), Kind = 2};
      level.AddEntity(other);
      level.AddEntity(new ButtonPlate {Position = hero.Position, Kind = 1});
      Play.Update(surface, 16);
      // A plate of kind 1 under the hero opens the map's kind-1 gate, which leaves the level, and
      // keeps the kind-2 gate.
      Assert.Equal(new[] {other}, level.Entities.Filter<Gate>());
      Assert.NotEqual(Failed, hero.Frame);

      level.AddEntity(new Gate {Position = hero.Position});
      Play.Update(surface, 16);
      // A gate placed on the hero fails him.
      Assert.Equal(Failed, hero.Frame);
    }

    [Fact]
    public void TheExitStartsTheEndingOnlyOnceNoPrisonerIsLeft()
    {
      var (surface, level, hero) = Start();
      level.AddEntity(new Win {Position = hero.Position});
      Play.Update(surface, 16);
      // The exit does nothing while the map's two prisoners are still in the level.
      Assert.Same(level, surface.Scene);

      foreach (var prisoner in level.Entities.Filter<Prisoner>())
        level.RemoveEntity(prisoner);
      Play.Update(surface, 16);
      // With every prisoner gone, the same exit shows the outro.
      Assert.IsType<OutroScene>(surface.Scene);
    }

    [Fact]
    public void AMalformedPathStepThrows()
    {
      // "R3" has no comma and second number for its step, and reading the path throws.
      Assert.Throws<IndexOutOfRangeException>(() => new Enemy {Path = "R3"});
    }
  }
}
