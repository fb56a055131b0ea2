/*
 * Handles a prisoner waiting to be collected. When the BigBoss comes within its Height, the
 * prisoner is removed and replaced by a Follower at the end of the chain. The new follower takes
 * the last link's current heading and starts at that link's position. It becomes that link's
 * NextFollower and the camera target, and the follower count rises and the pickup sound plays.
 */
using System;
using System.Collections.Generic;
using LeMangeurDEnfants.Core.Scenes;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Components.AnimationComponent;

namespace LeMangeurDEnfants.Core.Entities
{
    public class Prisoner : BaseObject
    {
        public override Point Size { get; } = new Point(8, 12);

        public override string FileName { get; } = Resources.Sprites.Prisoner;
        
        private Queue<NavigationNode> _navigation = new Queue<NavigationNode>();

        public override void OnUpdate(UpdateEventArgs args)
        {
            base.OnUpdate(args);
            if (Scene is GameScene scene && scene.BigBoss != null)
            {
                CheckCollision(scene);
            }
        }

        private void CheckCollision(GameScene scene)
        {
            var len = Math.Abs((Position - scene.BigBoss.Position).ToVector2().Length());
            if (len < scene.BigBoss.Height)
            {
                scene.BigBoss.FollowerCount += 1;
                scene.RemoveEntity(this);
                var follower = new Follower
                {
                    NextDirection = scene.BigBoss.GetLastFollower().CurrentDirection
                };
                scene.Camera.AttachTo(follower);
                var lastFollower = scene.BigBoss.GetLastFollower();
                // Init starts the new follower's distance count from the last link's current
                // position.
                follower.Init(this, lastFollower);
                scene.AddEntity(follower);
                // Linking makes the former last link pass its future turns and its Fail on to the
                // new follower.
                lastFollower.NextFollower = follower;
                scene.BigBoss.PickupSfx.Play();
            }
        }
    }
}
