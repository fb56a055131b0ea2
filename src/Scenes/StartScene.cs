/*
 * Title screen: a full-screen image with a 50-pixel banner along the bottom. After five seconds
 * the banner switches to its second frame, and Space, Enter or the Start button moves on to
 * IntroScene.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MonoGame.FourEngine;
using LeMangeurDEnfants.Core.Entities;

namespace LeMangeurDEnfants.Core.Scenes
{
  public class StartScene : Scene
  {
    private AutoSprite _startText;
    private TimeSpan _timeToSwitchText;
    
    public StartScene()
    {
      _timeToSwitchText = TimeSpan.FromMilliseconds(5000);

      AddEntity(new AutoSprite(Resources.Sprites.Start, Configuration.InnerResolution));
      // The banner is the full inner width and 50 pixels high; Y is 240 minus 50, which is 190, so
      // its bottom meets the screen's bottom edge.
      AddEntity(_startText = new AutoSprite(Resources.Sprites.StartText, new Point(Configuration.InnerResolution.X, 50))
      {
        Position = new Point(0, Configuration.InnerResolution.Y-50)
      });
    }

    public override void OnUpdate(UpdateEventArgs args)
    {
      base.OnUpdate(args);

      // Once the countdown reaches zero it stays there, so the second frame is assigned again on
      // every later update.
      if (_timeToSwitchText > args.DeltaTime)
      {
        _timeToSwitchText -= args.DeltaTime;
      }
      else
      {
        _timeToSwitchText = TimeSpan.Zero;
        _startText.Component.Frame = new Point(0, 1);
      }

      if (args.Keyboard.State[Keys.Space].HasClicked || args.Keyboard.State[Keys.Enter].HasClicked 
                                                     || args.GamePad.State[Buttons.Start].HasClicked)
        (DrawingSurface as DrawingSurface)?.NavigateTo<IntroScene>();
    }

    public override void OnClear(ClearEventArgs args)
    {
      args.Color = Color.White;
    }
  }
}
