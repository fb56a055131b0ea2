using Microsoft.Xna.Framework;

namespace LeMangeurDEnfants.Core
{
    public class NavigationNode
    {
        /// <summary>
        /// Direction to take once the trigger has been reached.
        /// </summary>
        public Direction Direction { get; set; }
        public Point Trigger { get; set; }
    }
}
