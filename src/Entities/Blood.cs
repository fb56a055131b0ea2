/*
 * Spawns a blood particle that pops upward with a random sideways drift, falls back under a
 * per-update gravity step, and settles a few units around its spawn point. A shared Random picks
 * its sprite frame, its drift and its resting height.
 */
using LeMangeurDEnfants.Core.Scenes;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Interfaces;
using System;

namespace LeMangeurDEnfants.Core.Entities
{
    public class Blood : BaseObject
    {
        /// <summary>
        /// Shared by all instances and seeded from the current UTC millisecond, so the seed is one
        /// of 1000 values.
        /// </summary>
        private static Random Random;

        public override string FileName => Resources.Sprites.Blood;
        public override Point Size => new Point(8);

        private Vector2 _positionVector;
        private Vector2 _speed;
        private bool _isMoving;
        private int _stopAt;

        static Blood()
        {
            Random = new Random(DateTime.UtcNow.Millisecond);
        }

        public Blood()
        {
            // The upper bound of Random.Next is exclusive, so any column from 0 to FrameCount.X -
            // 1 can be chosen.
            SpriteComponent.Frame = new Point(Random.Next(0, SpriteComponent.FrameCount.X), 0);
            // Horizontal speed is one of -0.5 to 0.4 in steps of 0.1; vertical speed starts at -1,
            // which is upward.
            _speed = new Vector2((Random.Next(0, 10) - 5) / 10f, -1);
            _isMoving = true;
        }

        public override void OnAttach(Scene scene)
        {
            base.OnAttach(scene);
            _positionVector = Position.ToVector2();
            // The resting height lies between 2 units above and 5 units below the spawn point.
            _stopAt = Position.Y + Random.Next(0, 8) - 2;

            if (Scene is GameScene game)
            {
                game.Camera.AttachTo(this);
            }
        }

        public override void OnUpdate(UpdateEventArgs args)
        {
            base.OnUpdate(args);
            SpriteComponent.Layer = 3;
            if (_isMoving)
            {
                // Steps happen per update and are not scaled by elapsed time; vertical speed gains
                // 0.05 each update, reaches 0 after 20 updates, and by then the particle has
                // climbed about 10.5 units.
                _positionVector += _speed;
                _speed = new Vector2(_speed.X * .96f, _speed.Y + 0.05f);
                Position = _positionVector.ToPoint();
                // Only a downward crossing stops the particle, and once stopped it stays put.
                if (Position.Y > _stopAt)
                    _isMoving = false;
            }
        }
    }
}
