/*
 * Shows a pistol icon, using sheet frame (0,1), only while the scene's BigBoss holds the pistol;
 * the visibility is refreshed on each update in a GameScene that has a BigBoss.
 */
using LeMangeurDEnfants.Core.Scenes;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine;

namespace LeMangeurDEnfants.Core.Entities
{
    public class IndicatorPistol : BaseObject
    {
        public override string FileName { get => Resources.Sprites.Pistol; }

        public override Point Size { get => new Point(16, 13); }

        public IndicatorPistol()
        {
            SpriteComponent.Frame = new Point(0, 1);
        }

        public override void OnUpdate(UpdateEventArgs args)
        {
            base.OnUpdate(args);
             if (Scene is GameScene scene && scene.BigBoss != null)
            {
                Visibility = scene.BigBoss.HasPistol;
            }
        }
    }
}
