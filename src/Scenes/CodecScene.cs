/*
 * Base scene for timed dialogue screens. It shows a backdrop and a text entity and plays a sound
 * when it is created. On each update it counts down a timer, and when the timer runs out or a
 * confirm key or button is clicked, it shows the next line of the subclass dialogue with a message
 * sound. Once the queue is empty, it calls the subclass's OnDialogEnd instead. Both sounds are
 * disposed on detach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Entities;
using MonoGame.FourEngine.Extensions;
using LeMangeurDEnfants.Core.Entities;

namespace LeMangeurDEnfants.Core.Scenes
{
	public abstract class CodecScene : Scene
	{
		private SfxComponent _codecSfx;
		private SfxComponent _newMsgSfx;
		private TextEntity _text;
		private Queue<string> _dialog;
		private TimeSpan _timeToSwitch;

		protected abstract string BackgroundFile { get; }

		public CodecScene()
		{
			// The first line appears after one second, and each later line appears after fifteen.
			_timeToSwitch = TimeSpan.FromSeconds(1);

			// BackgroundFile and GetDialog are virtual calls from this constructor; the
			// auto-property initialisers in IntroScene and OutroScene run before it, so their
			// values are ready here.
			AddEntity(new AutoSprite(BackgroundFile, Configuration.InnerResolution));
			AddEntity(_text = new CandaraText {Position = new Point(50, 100)});
			_codecSfx = new SfxComponent(Resources.Sfx.Codec);
			_codecSfx.Play();
			_newMsgSfx = new SfxComponent(Resources.Sfx.NewMsg);
			_dialog = new Queue<string>(GetDialog());
		}

		public override void OnUpdate(UpdateEventArgs args)
		{
			base.OnUpdate(args);

			var keypress = args.Keyboard.State[Keys.Space].HasClicked ||
			               args.Keyboard.State[Keys.Enter].HasClicked 
			               || args.GamePad.State[Buttons.Start].HasClicked 
			               || args.GamePad.State[Buttons.A].HasClicked;

			if (keypress)
				_timeToSwitch = TimeSpan.Zero;
			// The timer counts as expired when the time left is not more than this frame's delta;
			// for example, 0.01 s left with a 0.016 s frame switches now.
			if (_timeToSwitch > args.DeltaTime)
			{
				_timeToSwitch -= args.DeltaTime;
				return;
			}

			// The reset comes before the branch, so once the queue is empty OnDialogEnd runs again
			// each time the timer expires or a key is clicked.
			_timeToSwitch = TimeSpan.FromSeconds(15);
			if (_dialog.Any())
			{
				_text.Text = _dialog.Dequeue();
				_newMsgSfx.Play();
			}
			else
				OnDialogEnd();

		}

		protected abstract IEnumerable<string> GetDialog();
		protected abstract void OnDialogEnd();

		public override void OnDetach(DrawingSurfaceBase surface)
		{
			base.OnDetach(surface);
			_codecSfx.Dispose();
			_newMsgSfx.Dispose();
		}
	}
}
