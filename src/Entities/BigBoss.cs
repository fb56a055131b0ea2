/*
 * Drives the player-controlled character. Each update reads keyboard and gamepad input, picks a
 * queued direction, and applies it only once the turn cooldown has run out. Movement builds up in
 * a float vector that is copied to the integer Position, and then walls and map borders are
 * tested; any contact calls Fail. Every applied turn snaps the vector to Position and hands
 * NextFollower a navigation node with that point and direction. While HasPistol is set, a short
 * ray is cast toward each Enemy, and one in clear line is killed. Fail freezes the character and
 * passes the failure down the follower chain.
 */
using System;
using System.Linq;
using LeMangeurDEnfants.Core.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MonoGame.FourEngine;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Components.AnimationComponent;
using MonoGame.FourEngine.Extensions;

namespace LeMangeurDEnfants.Core.Entities
{
    public class BigBoss : BaseObject, IHaveFollower
    {
        /// <summary>
        /// Cooldown in milliseconds between applied turns; at 60 updates per second, 384 ms is
        /// about 23 frames.
        /// </summary>
        public const float TimeToTurn = 384f;
        /// <summary>
        /// Position units per second; Move scales it by the frame's elapsed milliseconds.
        /// </summary>
        public const float Speed = 32f;
        /// <summary>
        /// Radius of the circle around the collision center that CheckCollisions tests against
        /// walls and map borders.
        /// </summary>
        public const int PhysicalRadius = 4;

        public override Point Size { get; } = new Point(19);
        public override string FileName { get; } = Resources.Sprites.BigBoss;

        /// <summary>
        /// CanShoot samples every 4 units and stops once the ray's length reaches 128, which takes
        /// 32 steps.
        /// </summary>
        private const int RayInterval = 4;
        private const int MaxRayLength = RayInterval * 32;

        /// <summary>
        /// Sub-unit accumulator for movement: a step of 0.512 units added straight to the integer
        /// Position would truncate to 0, and the boss would never move.
        /// </summary>
        private Vector2 _positionVector;
        /// <summary>
        /// Remaining cooldown before another turn may be applied; it is clamped at zero, the exact
        /// value the turn check tests for.
        /// </summary>
        private TimeSpan _timeToTurn;

        /// <summary>
        /// False until the first applied turn; while false, the CanTurn properties allow any
        /// direction, and no movement or collision check runs.
        /// </summary>
        private bool _isMoving;
        private bool _isDead;

        private Direction _direction = Direction.Up;
        /// <summary>
        /// Latest accepted input; it becomes CurrentDirection only when the cooldown is zero and it
        /// differs from the current direction.
        /// </summary>
        private Direction _nextDirection = Direction.Up;

        public int FollowerCount { get; set; }
        public bool HasPistol { get; set; }
        public IFollower NextFollower { get; set; }

        public Direction CurrentDirection
        {
            get => _direction;
            // Every assignment restarts the animation from the range 0–8 with the direction's
            // value plus one, so each turn resets the walk cycle.
            private set
            {
                _direction = value;
                AnimationComponent.StartAnimation(
                    FramedAnimation.GenerateRange(new Range(0, 8), (int) _direction + 1));
            }
        }

        public SfxComponent FailSfx { get; }
        public SfxComponent ShootSfx { get; }
        public SfxComponent PickupSfx { get; }
        public SfxComponent OpenSfx { get; }

        /// <summary>
        /// While moving, a turn must be perpendicular to the current direction, so reversing is
        /// refused; standing still allows any direction.
        /// </summary>
        public bool CanTurnLeft => CurrentDirection == Direction.Up || CurrentDirection == Direction.Down || !_isMoving;
        public bool CanTurnUp => CurrentDirection == Direction.Left || CurrentDirection == Direction.Right || !_isMoving;
        public bool CanTurnRight => CurrentDirection == Direction.Up || CurrentDirection == Direction.Down || !_isMoving;
        public bool CanTurnDown => CurrentDirection == Direction.Left || CurrentDirection == Direction.Right || !_isMoving;

        public BigBoss()
        {
            Components.Add(FailSfx = new SfxComponent(Resources.Sfx.Fail));
            Components.Add(ShootSfx = new SfxComponent(Resources.Sfx.Shoot));
            Components.Add(PickupSfx = new SfxComponent(Resources.Sfx.Pickup));
            Components.Add(OpenSfx = new SfxComponent(Resources.Sfx.Open));
        }

        public override void OnAttach(Scene scene)
        {
            base.OnAttach(scene);
            // Seeds the accumulator from the placed position; otherwise it stays at zero and the
            // first Move would jump the boss to the origin.
            _positionVector = Position.ToVector2();
        }

        public override void OnUpdate(UpdateEventArgs args)
        {
            base.OnUpdate(args);

            // A dead boss ignores input and no longer moves or shoots.
            if (_isDead)
                return;

            // Counts the cooldown down and clamps it at zero instead of letting it go negative, so
            // the equality test below can match.
            if (_timeToTurn > args.DeltaTime)
            {
                _timeToTurn -= args.DeltaTime;
            }
            else
            {
                _timeToTurn = TimeSpan.Zero;
            }

            // Arrow keys, WASD, the D-pad and the left stick past 0.8 all count; stick Y is
            // positive upward, hence the opposite signs for up and down.
            var left = args.Keyboard.State[Keys.Left].IsPressed || args.Keyboard.State[Keys.A].IsPressed ||
                       args.GamePad.State[Buttons.DPadLeft].IsPressed || args.GamePad.LeftStick.X < -0.8;
            var up = args.Keyboard.State[Keys.Up].IsPressed || args.Keyboard.State[Keys.W].IsPressed ||
                     args.GamePad.State[Buttons.DPadUp].IsPressed || args.GamePad.LeftStick.Y > 0.8;
            var right = args.Keyboard.State[Keys.Right].IsPressed || args.Keyboard.State[Keys.D].IsPressed ||
                        args.GamePad.State[Buttons.DPadRight].IsPressed || args.GamePad.LeftStick.X > 0.8;
            var down = args.Keyboard.State[Keys.Down].IsPressed || args.Keyboard.State[Keys.S].IsPressed ||
                       args.GamePad.State[Buttons.DPadDown].IsPressed || args.GamePad.LeftStick.Y < -0.8;

            // When several directions are held, the first allowed one in the order left, up,
            // right, down wins.
            if (left && CanTurnLeft)
                _nextDirection = Direction.Left;
            else if (up && CanTurnUp)
                _nextDirection = Direction.Up;
            else if (right && CanTurnRight)
                _nextDirection = Direction.Right;
            else if (down && CanTurnDown)
                _nextDirection = Direction.Down;

            var hasTurned = false;
            // Example: moving Up and pressing Left sets _nextDirection at once, but the turn waits
            // until 384 ms have passed since the previous turn, and the newest accepted input at
            // that moment is the one applied.
            if (_timeToTurn == TimeSpan.Zero && CurrentDirection != _nextDirection)
            {
                CurrentDirection = _nextDirection;
                _timeToTurn = TimeSpan.FromMilliseconds(TimeToTurn);
                _isMoving = true;
                hasTurned = true;
            }

            if (_isMoving)
            {
                // Collisions are tested at the new position, so the very frame that touches a wall
                // calls Fail.
                Move(args);
                CheckCollisions();
            }

            if (hasTurned)
            {
                // Runs after Move: the accumulator drops its fraction to match Position, and the
                // follower's node takes this post-move point as its trigger.
                _positionVector = Position.ToVector2();
                NotifyFollower();
            }

            if (HasPistol)
            {
                // Each enemy gets its own ray test; Enemy.Die clears HasPistol and returns early
                // for a guard already stopped.
                foreach (var enemy in Scene.Entities.Filter<Enemy>())
                {
                    if (CanShoot(enemy))
                    {
                        enemy.Die();
                    }
                }
            }
        }

        /// <summary>
        /// The guard means that several hits in one frame, such as a wall and a border together,
        /// play the sound and notify the chain only once.
        /// </summary>
        public void Fail()
        {
            if (_isDead)
                return;
            _isDead = true;
            AnimationComponent.StopAnimation();
            // With the animation stopped, frame (1, 0) stays as a still image.
            SpriteComponent.Frame = new Point(1, 0);
            FailSfx.Play();
            NextFollower?.Fail();
        }

        private void NotifyFollower()
        {
            if (NextFollower != null)
            {
                // Only the first follower is told here; the node records where and in which
                // direction the turn happened.
                var node = new NavigationNode {Direction = CurrentDirection, Trigger = Position};
                NextFollower.AddNavigationNode(node);
            }
        }

        private void Move(UpdateEventArgs args)
        {
            // Example: a 16 ms frame gives 32 × 16 / 1000 = 0.512 units.
            float distance = Speed * (float) args.DeltaTime.TotalMilliseconds / 1000f;
            switch (CurrentDirection)
            {
                case Direction.Left: _positionVector += new Vector2(-distance, 0); break;
                case Direction.Up: _positionVector += new Vector2(0, -distance); break;
                case Direction.Right: _positionVector += new Vector2(distance, 0); break;
                case Direction.Down: _positionVector += new Vector2(0, distance); break;
            }

            Position = _positionVector.ToPoint();
        }

        private void CheckCollisions()
        {
            if (Scene is GameScene gameScene)
            {
                // The collision center sits 5 units below Position, and the radius-4 circle around
                // it must stay inside MapBorder on all four sides.
                var center = Position + new Point(0,5);
                var radius = PhysicalRadius;
                var collide = gameScene.Walls.FirstOrDefault(x => x.Collide(center, radius));
                if (collide != null)
                    Fail();
                if (center.X - radius < gameScene.MapBorder.Left)
                    Fail();
                if (center.Y - radius < gameScene.MapBorder.Top)
                    Fail();
                if (center.X + radius > gameScene.MapBorder.Right)
                    Fail();
                if (center.Y + radius > gameScene.MapBorder.Bottom)
                    Fail();
            }
        }

        /// <summary>
        /// Steps a ray out from Position in 4-unit increments in the facing direction, testing two
        /// points 4 units to either side of it at each step. At each step walls are tested before
        /// the enemy, so a wall and the enemy at the same step count as blocked. Example facing
        /// Right: the first step tests Position + (4, -4) and (4, 4), and after 32 steps the loop
        /// ends with false.
        /// </summary>
        private bool CanShoot(Enemy enemy)
        {
            if (Scene is GameScene gameScene)
            {
                bool isBehind = false;
                var rayStep = Point.Zero;
                var currentRay = Point.Zero;
                switch (CurrentDirection)
                {
                    case Direction.Left:
                        // A guard behind the boss skips the ray loop, so the shot returns false.
                        if (enemy.Position.X > Position.X) isBehind = true; else rayStep = new Point(-RayInterval, 0);
                        break;
                    case Direction.Up:
                        if (enemy.Position.Y > Position.Y) isBehind = true; else rayStep = new Point(0, -RayInterval);
                        break;
                    case Direction.Right:
                        if (enemy.Position.X < Position.X) isBehind = true; else rayStep = new Point(RayInterval, 0);
                        break;
                    case Direction.Down:
                        if (enemy.Position.Y < Position.Y) isBehind = true; else rayStep = new Point(0, RayInterval);
                        break;
                }

                while (!isBehind && Math.Abs(currentRay.X) + Math.Abs(currentRay.Y) < MaxRayLength)
                {
                    currentRay += rayStep;

                    var rayOffset1 = CurrentDirection.IsHorizontal()
                        ? new Point(0, -RayInterval)
                        : new Point(-RayInterval, 0);
                    var rayOffset2 = CurrentDirection.IsHorizontal()
                        ? new Point(0, RayInterval)
                        : new Point(RayInterval, 0);
                    var rayPoint1 = Position + currentRay + rayOffset1;
                    var rayPoint2 = Position + currentRay + rayOffset2;

                    if (gameScene.Walls.Any(x => x.Collide(rayPoint1)) ||
                        gameScene.Walls.Any(x => x.Collide(rayPoint2)))
                    {
                        return false;
                    }

                    if (enemy.Collide(rayPoint1) || enemy.Collide(rayPoint2))
                    {
                        return true;
                    }
                }
            }

            // Also reached when the scene is not a GameScene.
            return false;
        }
    }
}
