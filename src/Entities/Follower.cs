/*
 * Moves a follower that trails a leader, which is either the chain's head or the link before it.
 * It first stays still until its owner has moved more than 24 pixels in Manhattan distance since
 * Init, and then it moves at a constant speed in NextDirection. Turns come as navigation nodes
 * queued by the link ahead. When the follower reaches a node's trigger along its axis of travel,
 * it takes the node's heading and queues the same turn, at its own position, for its NextFollower,
 * so each link repeats the turns of the one ahead. Fail freezes this link and every link behind
 * it. While active, touching the BigBoss makes the BigBoss fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LeMangeurDEnfants.Core.Scenes;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Components.AnimationComponent;

namespace LeMangeurDEnfants.Core.Entities
{
    public class Follower : BaseObject, IFollower, IHaveFollower
    {
        public override Point Size { get; } = new Point(19);

        /// <summary>
        /// Pixels per second, scaled by each frame's elapsed time: a 16 ms frame moves 32 * 16 /
        /// 1000 = 0.512 pixels.
        /// </summary>
        public const float Speed = 32;

        public override string FileName { get; } = Resources.Sprites.Follower;
        
        /// <summary>
        /// The next link in the chain, which receives this follower's Fail and every turn it takes.
        /// </summary>
        public IFollower NextFollower { get; set; }
        /// <summary>
        /// The heading taken on activation; Prisoner sets it to the CurrentDirection of the chain's
        /// last link at the moment of pickup.
        /// </summary>
        public Direction NextDirection { get; set; }

        public Direction CurrentDirection
        {
            get => _currentDirection;
            // Every assignment restarts the walk animation, even when the heading is unchanged.
            set
            {
                _currentDirection = value;
                AnimationComponent.StartAnimation(FramedAnimation.GenerateRange(new Range(0, 8), (int)_currentDirection + 1, 160, true));
            }
        }

        /// <summary>
        /// Turns still to take, in the order the link ahead took them; each frame checks only the
        /// head of the queue.
        /// </summary>
        private Queue<NavigationNode> _navigation = new Queue<NavigationNode>();

        /// <summary>
        /// Holds the sub-pixel position, because a frame's move is often under one pixel; Position
        /// is converted from it after each move.
        /// </summary>
        private Vector2 _positionVector;
        private Direction _currentDirection;
        private bool _isActive = false;
        private bool _isDead = false;
        private IHaveFollower _owner;
        /// <summary>
        /// This field and _distanceFromOwner are read only before activation, to measure how far
        /// the owner has travelled.
        /// </summary>
        private Point _previousOwnerPosition;
        private int _distanceFromOwner;

        public void AddNavigationNode(NavigationNode node)
        {
            _navigation.Enqueue(node);
        }

        /// <summary>
        /// Must run before the first update, because OnUpdate reads _owner; it places the follower
        /// on the owner and starts the distance count from there.
        /// </summary>
        public void Init(Prisoner prisoner, IHaveFollower owner)
        {
            Position = owner.Position;
            _positionVector = Position.ToVector2();
            _owner = owner;
            _previousOwnerPosition = owner.Position;
        }

        /// <summary>
        /// Shows a fixed frame with the animation stopped, then fails the next link, so the whole
        /// tail from this link down freezes.
        /// </summary>
        public void Fail()
        {
            _isDead = true;
            AnimationComponent.StopAnimation();
            SpriteComponent.Frame = new Point(1, 0);
            NextFollower?.Fail();
        }

        public override void OnUpdate(UpdateEventArgs args)
        {
            base.OnUpdate(args);
            // A dead follower neither moves nor checks for collisions.
            if (_isDead) return;

            if (!_isActive)
            {
                // This is the owner's Manhattan step since the last update: moving from (10,10) to
                // (13,8) adds 3 + 2 = 5.
                var diff = _owner.Position - _previousOwnerPosition;
                var len = Math.Abs(diff.X) + Math.Abs(diff.Y);
                _distanceFromOwner += len;
                _previousOwnerPosition = _owner.Position;
                // The gap keeps this link from starting on top of its owner; it sets off only once
                // the owner has covered more than 24 pixels.
                if (_distanceFromOwner > 24)
                {
                    _isActive = true;
                    CurrentDirection = NextDirection;
                }
            }
            else
            {
                var speed = Speed * (float) args.DeltaTime.TotalMilliseconds / 1000;
                switch(CurrentDirection)
                {
                    case Direction.Left:
                        _positionVector += new Vector2(-speed, 0);
                        break;
                    case Direction.Up:
                        _positionVector += new Vector2(0, -speed);
                        break;
                    case Direction.Right:
                        _positionVector += new Vector2(speed, 0);
                        break;
                    case Direction.Down:
                        _positionVector += new Vector2(0, speed);
                        break;
                }

                // The trigger test reads Position from the previous frame, because Position is
                // refreshed only after this block. The follower is not snapped onto the trigger,
                // so any overshoot is kept.
                if (_navigation.Any())
                {
                    var node = _navigation.Peek();
                    if (node != null)
                    {
                        switch (CurrentDirection)
                        {
                            case Direction.Left:
                                // Moving left with a trigger X of 100, the follower keeps going at
                                // X 101 and turns at X 100 or less.
                                if (Position.X <= node.Trigger.X)
                                {
                                    _navigation.Dequeue();
                                    CurrentDirection = node.Direction;
                                    // The turn is forwarded only after the new heading is set, so
                                    // the next link receives the heading it must take.
                                    NotifyFollower();
                                }
                                break;
                            case Direction.Up:
                                if (Position.Y <= node.Trigger.Y)
                                {
                                    _navigation.Dequeue();
                                    CurrentDirection = node.Direction;
                                    NotifyFollower();
                                }
                                break;
                            case Direction.Right:
                                if (Position.X >= node.Trigger.X)
                                {
                                    _navigation.Dequeue();
                                    CurrentDirection = node.Direction;
                                    NotifyFollower();
                                }
                                break;
                            case Direction.Down:
                                if (Position.Y >= node.Trigger.Y)
                                {
                                    _navigation.Dequeue();
                                    CurrentDirection = node.Direction;
                                    NotifyFollower();
                                }
                                break;
                        }
                    }
                }
                
                Position = _positionVector.ToPoint();
                // The collision check runs only for active, living followers.
                if (Scene is GameScene scene && scene.BigBoss != null)
                {
                    CheckCollision(scene);
                }
            }
        }

        private void CheckCollision(GameScene scene)
        {
            // The test uses the distance between the two positions: an offset of (3,2) gives about
            // 3.6, which is under 4, so the BigBoss fails.
            var len = Math.Abs((Position - scene.BigBoss.Position).ToVector2().Length());
            if (len < 4)
            {
                scene.BigBoss.Fail();
            }
        }

        /// <summary>
        /// The next link gets this follower's own position as its trigger, so it turns where this
        /// link actually turned rather than at the original trigger.
        /// </summary>
        private void NotifyFollower()
        {
            if (NextFollower != null)
            {
                var node = new NavigationNode
                {
                    Direction = CurrentDirection,
                    Trigger = Position
                };
                NextFollower.AddNavigationNode(node);
            }
        }
    }
}
