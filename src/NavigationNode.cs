/*
 * Plain data holder for one navigation step: its type, its direction, a trigger point and a wait
 * time.
 */
using System;
using Microsoft.Xna.Framework;

namespace LeMangeurDEnfants.Core
{
  public class NavigationNode
  {
    public NavigationNodeType Type { get; set; }
    public Direction Direction { get; set; }
    public Point Trigger { get; set; }
    public TimeSpan Wait { get; set; }
  }
}
