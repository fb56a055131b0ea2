/*
 * Anything a Follower can trail, exposing its heading, position, next link and failure.
 */
using Microsoft.Xna.Framework;

namespace LeMangeurDEnfants.Core
{
    public interface IHaveFollower
    {
        Direction CurrentDirection { get; }
        IFollower NextFollower { get; set; }
        Point Position { get; }
        void Fail();
    }
}
