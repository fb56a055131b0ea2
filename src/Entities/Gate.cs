/*
 * Runs a 16-pixel gate drawn on layer 1, whose row in the sprite sheet is chosen by Kind. On each
 * update in a GameScene that has a BigBoss, it tests the BigBoss position against the gate. The
 * first hit makes the BigBoss fail, and _disabled stops later overlaps from failing it again.
 */
using System;
using LeMangeurDEnfants.Core.Scenes;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;

namespace LeMangeurDEnfants.Core.Entities
{
    public class Gate : BaseObject
    {
        public override string FileName { get => Resources.Sprites.Gate; }

        public override Point Size { get => new Point(16); }

        private int _kind;
        private bool _disabled = false;

        public int Kind
        {
            get => _kind;
            // Keeps the current frame column and changes only the row.
            set
            {
                _kind = value;
                Frame = new Point(Frame.X, value);
            }
        }

        public override void OnUpdate(UpdateEventArgs args)
        {
            base.OnUpdate(args);
            SpriteComponent.Layer = 1;
            if(Scene is GameScene scene && scene.BigBoss != null)
            {
                CheckCollision(scene);
            }
        }

        private void CheckCollision(GameScene scene)
        {
            if (!_disabled && Collide(scene.BigBoss.Position))
            {
                _disabled = true;
                scene.BigBoss.Fail();
            }
        }

        /// <summary>
        /// A hit needs a gap of less than Size on each axis: a gate at (50,50) hits a point at
        /// (65,50) but not one at (66,50).
        /// </summary>
        public override bool Collide(Point center)
        {
            var diff = Position - center;
            return Math.Abs(diff.X) < Size.X && Math.Abs(diff.Y) < Size.Y;

        }
    }
}
