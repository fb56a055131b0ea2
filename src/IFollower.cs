/*
 * A link in the chain that can also take turns queued by its leader.
 */
namespace LeMangeurDEnfants.Core
{
    public interface IFollower : IHaveFollower
    {
        void AddNavigationNode(NavigationNode node);
    }
}
