/*
 * Follows NextFollower links recursively to the end of the chain, returning the receiver when it
 * has no follower.
 */
namespace LeMangeurDEnfants.Core
{
  public static class IHaveFollowerExt
  {
    public static IHaveFollower GetLastFollower(this IHaveFollower haveFollower)
    {
      return haveFollower.NextFollower?.GetLastFollower() ?? haveFollower;
    }
  }
}
