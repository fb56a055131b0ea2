/*
 * Empty subclass of ComponentWrapper that adds no members of its own.
 */
using MonoGame.FourEngine.Entities;

namespace LeMangeurDEnfants.Core.Entities
{
    public class CameraPosition : ComponentWrapper
    {
    }
}
