/*
 * Blocks movement with an axis-aligned rectangle built from the wrapper's Position, Width and
 * Height. The rectangle is built on the first collision test and reused on later calls. The circle
 * test treats a body as its centre plus four points at the given radius along the axes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Entities;

namespace LeMangeurDEnfants.Core.Entities
{
    public class Wall : ComponentWrapper
    {
        private Rectangle _rect;

        public bool Collide(Point center, int radius)
        {
            if (_rect.IsEmpty) _rect = new Rectangle(Position, new Point(Width, Height));
            return GetCollisionPoints(center, radius).Any(x => _rect.Contains(x));
        }

        public bool Collide(Point dot)
        {
            if (_rect.IsEmpty) _rect = new Rectangle(Position, new Point(Width, Height));
            return _rect.Contains(dot);
        }

        /// <summary>
        /// Centre (10,10) with radius 4 yields (10,10), (6,10), (10,6), (14,10) and (10,14);
        /// diagonal points are not tested.
        /// </summary>
        protected IEnumerable<Point> GetCollisionPoints(Point center, int radius)
        {
            yield return center;
            yield return center + new Point(-radius, 0);
            yield return center + new Point(0, -radius);
            yield return center + new Point(radius, 0);
            yield return center + new Point(0, radius);
        }
    }
}
