/*
 * Runs a patrolling guard. A path string is parsed into a queue of move and wait nodes, and each
 * update advances the guard along that queue; when the queue runs out it is rebuilt from the same
 * string, so the patrol repeats from wherever the guard stands. After moving, the guard checks for
 * the boss both by proximity and by a short ray in its facing direction, and it checks each
 * follower in the boss's chain by the same ray. Seeing the boss either gets the guard shot, when
 * the boss has a pistol and faces it head on, or raises the alarm, which freezes the guard, shows
 * an exclamation mark and fails the boss.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using LeMangeurDEnfants.Core.Scenes;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Components.AnimationComponent;
using MonoGame.FourEngine.Extensions;
using MonoGame.FourEngine.Resources;

namespace LeMangeurDEnfants.Core.Entities
{
    public class Enemy : BaseObject
    {
        /// <summary>
        /// Returns a new definition on each read; it is used only when the alarm mark is created.
        /// </summary>
        private SpriteDefinition ExclamationMarkSpriteDefinition => new SpriteDefinition
        {
            FileName = Resources.Sprites.ExclamationMark,
            Size= new Point(6,13),
        };

        public override Point Size { get; } = new Point(19);
        public override string FileName { get; } = Resources.Sprites.Enemy;

        /// <summary>
        /// Sight samples every 4 units up to a length of 96, which takes 24 steps and is shorter
        /// than the boss's 128-unit shot.
        /// </summary>
        private const int RayInterval = 4;
        private const int MaxRayLength = RayInterval * 24;

        private SpriteComponent _mark;
        /// <summary>
        /// Float accumulator for sub-unit movement; Position is copied from it at the end of each
        /// update.
        /// </summary>
        private Vector2 _positionVector;

        private Direction _currentDirection;
        public Direction CurrentDirection
        {
            get => _currentDirection;
            set
            {
                _currentDirection = value;
                // Every assignment restarts the walk animation from the range 0–6 with the
                // direction's value, so callers avoid reassigning an unchanged direction every
                // frame.
                AnimationComponent.StartAnimation(
                    FramedAnimation.GenerateRange(new Range(0, 6), (int) _currentDirection));
            }
        }

        private string _path;
        public string Path
        {
            get => _path;
            // Assigning Path rebuilds the queue at once, and the first offset is measured from
            // whatever Position holds at that moment.
            set
            {
                _path = value;
                ParsePath();
            }
        }

        /// <summary>
        /// The front node is the current goal; OnUpdate dequeues it once it is reached or, for a
        /// wait node, once its time has passed.
        /// </summary>
        private Queue<NavigationNode> _navigation = new Queue<NavigationNode>();
        private bool _isMoving = true;
        public const float Speed = 24f;

        /// <summary>
        /// Time spent on the current wait node; it is reset to zero when that node is left.
        /// </summary>
        private TimeSpan _waited;
        /// <summary>
        /// Set by both Die and RaiseAlarm; either way OnUpdate stops moving and looking.
        /// </summary>
        private bool _isDead;

        public override void OnAttach(Scene scene)
        {
            base.OnAttach(scene);

            _positionVector = Position.ToVector2();
        }

        public override void OnUpdate(UpdateEventArgs args)
        {
            base.OnUpdate(args);

            // A stopped guard is drawn on layer 2 and does nothing else.
            if (_isDead)
            {
                SpriteComponent.Layer = 2;
                return;
            }

            // With an empty queue the guard neither moves nor looks around.
            if (!_navigation.Any())
                return;


            // The node checks below read Position, which still holds last update's value; this
            // step's movement reaches Position only at the end.
            if (_isMoving)
            {
                float distance = Speed * (float) args.DeltaTime.TotalMilliseconds / 1000f;
                switch (CurrentDirection)
                {
                    case Direction.Left: _positionVector += new Vector2(-distance, 0); break;
                    case Direction.Up: _positionVector += new Vector2(0, -distance); break;
                    case Direction.Right: _positionVector += new Vector2(distance, 0); break;
                    case Direction.Down: _positionVector += new Vector2(0, distance); break;
                }
            }

            if (_navigation.Any())
            {
                var nextNode = _navigation.Peek();
                if (nextNode != null)
                {
                    // A wait node halts the guard on frame (6, direction) until the accumulated
                    // time exceeds Wait, then turns the guard to the node's direction and resumes
                    // moving.
                    if (nextNode.Type == NavigationNodeType.Wait)
                    {
                        if (_waited > nextNode.Wait)
                        {
                            _navigation.Dequeue();
                            _waited = TimeSpan.Zero;
                            CurrentDirection = nextNode.Direction;
                            // Refilling whenever the last node is consumed keeps the patrol
                            // looping.
                            if (!_navigation.Any()) ParsePath();
                            _isMoving = true;
                        }
                        else
                        {
                            AnimationComponent.StopAnimation();
                            SpriteComponent.Frame = new Point(6, (int) _currentDirection);
                            _waited += args.DeltaTime;
                            _isMoving = false;
                        }
                    }
                    else
                    {
                        // Reassigning only on a change, or after a wait has stopped the animation,
                        // avoids restarting the walk cycle every frame.
                        if (CurrentDirection != nextNode.Direction || !AnimationComponent.IsRunning) CurrentDirection = nextNode.Direction;
                        switch (CurrentDirection)
                        {
                            case Direction.Left:
                                // A trigger counts as reached when the position along the movement
                                // axis meets or passes it; Position is not snapped to the trigger,
                                // so any overshoot carries into the next leg.
                                if (Position.X <= nextNode.Trigger.X)
                                {
                                    _navigation.Dequeue();
                                    if (!_navigation.Any()) ParsePath();
                                }

                                break;
                            case Direction.Up:
                                if (Position.Y <= nextNode.Trigger.Y)
                                {
                                    _navigation.Dequeue();
                                    if (!_navigation.Any()) ParsePath();
                                }

                                break;
                            case Direction.Right:
                                if (Position.X >= nextNode.Trigger.X)
                                {
                                    _navigation.Dequeue();
                                    if (!_navigation.Any()) ParsePath();
                                }

                                break;
                            case Direction.Down:
                                if (Position.Y >= nextNode.Trigger.Y)
                                {
                                    _navigation.Dequeue();
                                    if (!_navigation.Any()) ParsePath();
                                }

                                break;
                        }
                    }
                }
            }

            // ToPoint truncates, so a guard at 10.9 is drawn and tested at 10.
            Position = _positionVector.ToPoint();
            if (Scene is GameScene scene && scene.BigBoss != null)
            {
                LookAround(scene);
            }
        }

        /// <summary>
        /// Ignored for a guard already stopped; otherwise it shows frame (7, direction), takes the
        /// pistol from the boss, plays the boss's shot sound and spawns five Blood particles at the
        /// guard's position.
        /// </summary>
        public void Die()
        {
            if (_isDead)
                return;
            _isDead = true;
            AnimationComponent.StopAnimation();
            SpriteComponent.Frame = new Point(7, (int) _currentDirection);
            // The cast assumes a GameScene and throws for any other scene type.
            var boss = ((GameScene) Scene).BigBoss;
            boss.HasPistol = false;
            boss.ShootSfx.Play();
            for (int i = 0; i < 5; i++)
            {
                Scene.AddEntity(new Blood
                {
                    Position = Position
                });
            }
        }

        /// <summary>
        /// Tokens are separated by single spaces and read case-insensitively. T gives a wait in
        /// milliseconds; L, U, R and D give a move whose x,y tile offset is added to the previous
        /// trigger; S or any other letter enqueues a node left at its defaults. Example: from
        /// Position P, "R3,0 T500 D0,2" yields a Right trigger 3 tiles right of P, a 500 ms wait
        /// facing Right, and then a Down trigger 2 tiles below the first trigger.
        /// </summary>
        private void ParsePath()
        {
            var previousPosition = Position;
            try
            {
                _navigation.Clear();
                var steps = Path.Split(' ').Select(x => x.ToUpperInvariant()).ToList();
                foreach (var step in steps)
                {
                    var node = new NavigationNode();
                    var kind = step[0];
                    var info = step.Remove(0, 1);
                    switch (kind)
                    {
                        case 'T':
                            // A wait keeps the direction of the last node queued so far, or faces
                            // Down when it is the first token.
                            node.Direction = _navigation?.LastOrDefault()?.Direction ?? Direction.Down;
                            node.Type = NavigationNodeType.Wait;
                            // Fractional milliseconds are accepted; float.Parse reads the text
                            // using the current culture.
                            node.Wait = TimeSpan.FromMilliseconds(float.Parse(info));
                            break;
                        case 'L':
                            node.Direction = Direction.Left;
                            ParseTrigger(info, node, previousPosition);
                            previousPosition = node.Trigger;
                            break;
                        case 'U':
                            node.Direction = Direction.Up;
                            ParseTrigger(info, node, previousPosition);
                            previousPosition = node.Trigger;
                            break;
                        case 'R':
                            node.Direction = Direction.Right;
                            ParseTrigger(info, node, previousPosition);
                            previousPosition = node.Trigger;
                            break;
                        case 'D':
                            node.Direction = Direction.Down;
                            ParseTrigger(info, node, previousPosition);
                            previousPosition = node.Trigger;
                            break;
                        case 'S': break;
                    }

                    _navigation.Enqueue(node);
                }

                var firstNode = _navigation.FirstOrDefault();
                if (firstNode != null)
                {
                    // Faces the first node at once, which also starts the walk animation.
                    CurrentDirection = firstNode.Direction;
                }
            }
            catch (Exception exception)
            {
                // A parse failure, such as an empty token from two adjacent spaces or an offset
                // without a comma, reaches Debug.Fail and is rethrown, so the Path assignment
                // itself throws.
                Debug.Fail(exception.ToString());
                throw;
            }
            
        }

        /// <summary>
        /// Converts an "x,y" tile offset into an absolute trigger point by scaling it with
        /// GameScene.TileSize and adding fromPosition; negative offsets point left or up.
        /// </summary>
        internal static void ParseTrigger(string offset, NavigationNode node, Point fromPosition)
        {
                var split = offset.Split(',');
                node.Type = NavigationNodeType.Trigger;
                node.Trigger = new Point(int.Parse(split[0]) * GameScene.TileSize.X,
                    int.Parse(split[1]) * GameScene.TileSize.Y) + fromPosition;
            
        }

        private void LookAround(GameScene scene)
        {
            var distance = Math.Abs((Position - scene.BigBoss.Position).ToVector2().Length());

            // Contact within 4 units fails the boss even when FoundBoss ends with this guard being
            // shot.
            if (distance < 4f)
            {
                FoundBoss(scene.BigBoss);
                scene.BigBoss.Fail();
            }

            // FoundBoss above may already have stopped the guard, so sight is tested only for a
            // guard still active.
            if (!_isDead && DoesSee(scene, scene.BigBoss)) FoundBoss(scene.BigBoss);

            IHaveFollower follower = scene.BigBoss;
            // Walks the follower chain until the guard is dead or has raised the alarm; any follower
            // seen raises it.
            while (!_isDead && follower?.NextFollower is BaseObject baseObject)
            {
                // A follower that is not an IHaveFollower ends the walk once it has been checked.
                follower = baseObject as IHaveFollower;
                
                if (DoesSee(scene, baseObject)) RaiseAlarm();
            }
        }

        /// <summary>
        /// Same ray as BigBoss.CanShoot but reaching only 96 units: a target strictly behind the
        /// guard on the facing axis is never seen, and a wall sampled at a step hides anything at
        /// that step or beyond.
        /// </summary>
        private bool DoesSee(GameScene scene, BaseObject target)
        {
            bool isBehind = false;
            var rayStep = Point.Zero;
            var currentRay = Point.Zero;
            switch (CurrentDirection)
            {
                case Direction.Left:
                    if (target.Position.X > Position.X) isBehind = true;
                    else rayStep = new Point(-RayInterval, 0);
                    break;
                case Direction.Up:
                    if (target.Position.Y > Position.Y) isBehind = true;
                    else rayStep = new Point(0, -RayInterval);
                    break;
                case Direction.Right:
                    if (target.Position.X < Position.X) isBehind = true;
                    else rayStep = new Point(RayInterval, 0);
                    break;
                case Direction.Down:
                    if (target.Position.Y < Position.Y) isBehind = true;
                    else rayStep = new Point(0, RayInterval);
                    break;
            }
            // Example facing Up from (100, 100): the first step tests (96, 96) and (104, 96), and
            // the last tests (96, 4) and (104, 4).
            while (!isBehind && Math.Abs(currentRay.X) + Math.Abs(currentRay.Y) < MaxRayLength)
            {
                currentRay += rayStep;

                var rayOffset1 = CurrentDirection.IsHorizontal() ? new Point(0, -RayInterval) : new Point(-RayInterval, 0);
                var rayOffset2 = CurrentDirection.IsHorizontal() ? new Point(0, RayInterval) : new Point(RayInterval, 0);
                var rayPoint1 = Position + currentRay + rayOffset1;
                var rayPoint2 = Position + currentRay + rayOffset2;

                if (scene.Walls.Any(x => x.Collide(rayPoint1)) || scene.Walls.Any(x => x.Collide(rayPoint2)))
                {
                    return false;
                }
                
                if (target.Collide(rayPoint1) || target.Collide(rayPoint2))
                {
                    return true;
                }
               
                
            }
            
            return false;
        }

        private void FoundBoss(BigBoss boss)
        {
            // Head on means the boss faces the direction opposite the guard's; only then does a
            // pistol kill the guard, and in every other case the alarm goes off.
            if (boss.HasPistol && boss.CurrentDirection == CurrentDirection.GetOpposite())
            {
                Die();
            }
            else
            {
                RaiseAlarm();
            }
        }

        private void RaiseAlarm()
        {
            // Marks the guard as stopped, so its updates and sight checks end and a later Die is
            // ignored.
            _isDead = true;
            AnimationComponent.StopAnimation();
            SpriteComponent.Frame = new Point(6, (int) _currentDirection);
            // The mark is placed once, 2 units left of and 20 units above the guard, which no
            // longer moves from this point on.
            _mark = new SpriteComponent(ExclamationMarkSpriteDefinition)
            {
                Position = Position + new Point(-2, -20),
                Layer = int.MaxValue - 1
            };
            Components.Add(_mark);
            // Each time the mark is drawn, its draw arguments go through the camera transform in
            // the handler below.
            _mark.BeforeDraw += Mark_BeforeDraw;
            ((GameScene) Scene).BigBoss.Fail();
        }

        private void Mark_BeforeDraw(SpriteDrawEventArgs args)
        {
            ((GameScene) Scene).Camera.Transform(args);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Detaches the handler added in RaiseAlarm; _mark is null for a guard that never
            // raised the alarm.
            if(_mark != null) _mark.BeforeDraw -= Mark_BeforeDraw;
        }
    }
}
