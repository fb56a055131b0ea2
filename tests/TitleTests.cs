/*
 * Tests drive the game through Play: one builds the default window and checks that its scaled game
 * surface shows the title, animates the prompt and moves to the intro on Space. The other raises
 * both MessageCenter events and checks their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LeMangeurDEnfants.Core;
using LeMangeurDEnfants.Core.Entities;
using LeMangeurDEnfants.Core.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MonoGame.FourEngine;
using Xunit;

namespace LeMangeurDEnfants.Tests
{
  public class TitleTests
  {
    [Fact]
    public void TheDefaultSceneShowsTheTitleScaledToTheWindowAndSpaceLeadsToTheIntro()
    {
      var window = Play.Window();
      var game = Assert.IsType<ScaleScene>(window.Scene).GameSurface;
      var title = Assert.IsType<StartScene>(game.Scene);
      var stretch = new SpriteDrawEventArgs();
      // Applying every transformation to blank draw arguments reveals the rectangle the game
      // surface is stretched to.
      game.Transformations.ForEach(x => x(stretch));
      Assert.Equal(new Rectangle(0, 0, 640, 480), stretch.DestinationRectangle);

      var prompt = title.Entities.OfType<AutoSprite>().Last().Component;
      // The prompt keeps frame (0,0) through 4900 ms and shows (0,1) by 5100 ms in total.
      Play.Update(window, 4900);
      Assert.Equal(new Point(0, 0), prompt.Frame);
      Play.Update(window, 200);
      Assert.Equal(new Point(0, 1), prompt.Frame);

      Play.Update(window, 16, Keys.Space);
      Assert.IsType<IntroScene>(game.Scene);
    }

    [Fact]
    public void MessageCenterRaisesNewLapAndWrongWayToTheirSubscribers()
    {
      var raised = new List<string>();
      EventHandler newLap = (sender, e) => raised.Add("NewLap");
      EventHandler wrongWay = (sender, e) => raised.Add("WrongWay");
      MessageCenter.NewLap += newLap;
      MessageCenter.WrongWay += wrongWay;

      MessageCenter.TriggerNewLap();
      MessageCenter.TriggerWrongWay();
      // Unsubscribing keeps later raises of these static events from adding to this list.
      MessageCenter.NewLap -= newLap;
      MessageCenter.WrongWay -= wrongWay;

      Assert.Equal(new[] {"NewLap", "WrongWay"}, raised);
    }
  }
}
