/*
 * Checks the dialogue scenes through one CandaraText: when the first line appears, how confirm
 * keys and time move on to the next line, and which scene follows the last one. ConfirmToTheEnd
 * collects the lines a scene shows by pressing a confirm key until the surface holds another
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using LeMangeurDEnfants.Core.Entities;
using LeMangeurDEnfants.Core.Scenes;
using Microsoft.Xna.Framework.Input;
using MonoGame.FourEngine;
using Xunit;

namespace LeMangeurDEnfants.Tests
{
  public class CodecTests
  {
    /// <summary>
    /// Confirms until the scene gives way, and returns each line shown, in order.
    /// </summary>
    private static List<string> ConfirmToTheEnd<T>(DrawingSurface surface, Keys confirm)
    {
      var text = surface.Scene.Entities.OfType<CandaraText>().Single();
      var lines = new List<string> {text.Text};
      // The cap of 20 updates ends the loop even if the scene never gives way; the type test ends
      // it as soon as another scene is shown.
      for (var i = 0; i < 20 && surface.Scene is T; i++)
      {
        Play.Update(surface, 16, confirm);
        lines.Add(text.Text);
      }

      // A line shown over several updates is added once per update, so Distinct keeps one of each
      // in first-seen order, and the count is the number of different lines.
      return lines.Distinct().ToList();
    }

    [Fact]
    public void TheIntroShowsItsFirstLineAfterOneSecondAndTheRestOnePerConfirmThenStartsTheLevel()
    {
      var surface = Play.Show<IntroScene>();
      var text = surface.Scene.Entities.OfType<CandaraText>().Single();
      Play.Update(surface, 900);
      // At 900 ms, still under one second, no line has been set.
      Assert.Null(text.Text);
      Play.Update(surface, 200);
      Assert.StartsWith("Colonel: Snake, you are being\r\n", text.Text);

      // A line left alone gives way after 15 seconds.
      Play.Update(surface, 14900);
      Assert.StartsWith("Colonel: Snake", text.Text);
      Play.Update(surface, 200);
      Assert.StartsWith("Snake: Got it, Colonel.", text.Text);

      // The line shown now, "Snake: Got it, Colonel.", is the first entry, so the thirteen lines
      // count from it.
      var lines = ConfirmToTheEnd<IntroScene>(surface, Keys.Space);
      Assert.Equal(13, lines.Count);
      Assert.StartsWith("Colonel: Zero.", lines[1]);
      Assert.Equal("Snake: He won't.", lines.Last());
      Assert.IsType<GameScene>(surface.Scene);
    }

    [Fact]
    public void TheOutroShowsItsThreeLinesOnePerConfirmThenReturnsToTheTitle()
    {
      var surface = Play.Show<OutroScene>();
      // One second with Enter given brings up the first line before the lines are collected.
      Play.Update(surface, 1000, Keys.Enter);

      var lines = ConfirmToTheEnd<OutroScene>(surface, Keys.Enter);
      Assert.Equal(3, lines.Count);
      Assert.StartsWith("???: Tell me about VR training", lines[0]);
      Assert.StartsWith("Colonel: Outstanding, Major.", lines[1]);
      Assert.Equal("???: Good. Keep me posted.", lines[2]);
      Assert.IsType<StartScene>(surface.Scene);
    }
  }
}
