/*
 * Runs an invisible goal tile that reuses the gate sheet. It hides itself on each update and, in a
 * GameScene with a BigBoss, checks whether the BigBoss position lies inside it. Reaching the tile
 * wins only when no Prisoner entity remains in the scene. Otherwise nothing happens and the check
 * repeats on later frames, while _disabled makes scene.Win run only once.
 */
using System;
using System.Linq;
using LeMangeurDEnfants.Core.Scenes;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Extensions;

namespace LeMangeurDEnfants.Core.Entities
{
    public class Win : BaseObject
    {
        public override string FileName { get => Resources.Sprites.Gate; }

        public override Point Size { get => new Point(16); }

        private int _kind;
        private bool _disabled = false;

        public int Kind
        {
            get => _kind;
            set
            {
                _kind = value;
                Frame = new Point(Frame.X, value);
            }
        }

        public override void OnUpdate(UpdateEventArgs args)
        {
            base.OnUpdate(args);
            // Visibility is cleared on every update, so the tile stays hidden.
            Visibility = false;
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
                var prisoners = scene.Entities.Filter<Prisoner>();
                // Collected prisoners are removed from the scene, so an empty filter means every
                // prisoner has been picked up.
                if (!prisoners.Any())
                {
                    _disabled = true;
                    scene.Win();
                }
            }
        }

        /// <summary>
        /// The half-size window means a 16-pixel tile accepts gaps of at most 7: a tile at (40,40)
        /// accepts (47,40) but not (48,40).
        /// </summary>
        public override bool Collide(Point center)
        {
            var diff = Position - center;
            return Math.Abs(diff.X) < Size.X / 2 && Math.Abs(diff.Y) < Size.Y / 2;

        }
    }
}
