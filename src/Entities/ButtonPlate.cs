/*
 * Implements a one-shot floor plate. Once the boss's position falls within its area, it switches
 * to its pressed frame, removes every Gate whose Kind matches its own, and plays the boss's open
 * sound; Kind also picks the sprite row.
 */
using System;
using System.Linq;
using LeMangeurDEnfants.Core.Scenes;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Extensions;
using MonoGame.FourEngine.Interfaces;

namespace LeMangeurDEnfants.Core.Entities
{
    public class ButtonPlate : BaseObject
    {
        public override string FileName => Resources.Sprites.ButtonPlate;
        public override Point Size => new Point(16);

        private int _kind;
        private bool _isPressed;

        public int Kind
        {
            get => _kind;
            set
            {
                // Kind sets the sprite row, while the column keeps showing the pressed state.
                _kind = value;
                Frame = new Point(Frame.X, value);
            }
        }

        public override void OnUpdate(UpdateEventArgs args)
        {
            base.OnUpdate(args);
            SpriteComponent.Layer = 1;
            // After the first press nothing is checked again, so matching gates are removed only
            // once.
            if (!_isPressed && Scene is GameScene scene && scene.BigBoss != null)
            {
                CheckCollision(scene);
            }
        }

        private void CheckCollision(GameScene scene)
        {
            if (Collide(scene.BigBoss.Position))
            {
                _isPressed = true;
                Frame = new Point(1, Frame.Y);

                // The gates are copied to a list first, so removal does not run while the filtered
                // sequence is still being enumerated.
                var gatesToRemove = scene.Entities.Filter<Gate>().Where(x => x.Kind == Kind).ToList();

                foreach (var gate in gatesToRemove)
                {
                    scene.RemoveEntity(gate);
                }

                scene.BigBoss.OpenSfx.Play();
            }
        }

        /// <summary>
        /// A box test whose half-extent equals the full Size of 16 on each axis; for example, a
        /// plate at (32, 32) is pressed by a boss at (47, 20), since the differences are 15 and 12.
        /// </summary>
        public override bool Collide(Point center)
        {
            var diff = Position - center;
            return Math.Abs(diff.X) <= Size.X && Math.Abs(diff.Y) <= Size.Y;
        }
    }
}
