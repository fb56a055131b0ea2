/*
 * Handles a pistol pickup drawn on layer 1. When the BigBoss has no pistol and comes within
 * BigBoss.Height of it, the follower count rises and the pistol leaves the scene. HasPistol is
 * then set and the pickup sound plays.
 */
using System;
using LeMangeurDEnfants.Core.Scenes;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;

namespace LeMangeurDEnfants.Core.Entities
{
    public class Pistol : BaseObject
    {
        public override string FileName { get => Resources.Sprites.Pistol; }

        public override Point Size { get => new Point(16, 13); }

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
            // Once the BigBoss holds a pistol, any other pistol is left in place.
            if (scene.BigBoss.HasPistol) return;
            var len = Math.Abs((Position - scene.BigBoss.Position).ToVector2().Length());
            if (len < scene.BigBoss.Height)
            {
                scene.BigBoss.FollowerCount += 1;
                scene.RemoveEntity(this);
                scene.BigBoss.HasPistol = true;
                scene.BigBoss.PickupSfx.Play();
            }            
        }
    }
}
