/*
 * Closing dialogue scene: three lines over the second codec backdrop, then navigation back to
 * StartScene.
 */
using System.Collections.Generic;
using MonoGame.FourEngine;

namespace LeMangeurDEnfants.Core.Scenes
{
  public class OutroScene : CodecScene
  {
    protected override IEnumerable<string> GetDialog()
    {
      yield return "???: Tell me about VR training\r\nresults, Colonel.";
      yield return "Colonel: Outstanding, Major.\r\n\r\nHe still got no CQC skills but in\r\nfive years we expect him to be\r\neven stronger as the original.";
      yield return "???: Good. Keep me posted.";
    }

    protected override void OnDialogEnd() => (DrawingSurface as DrawingSurface)?.NavigateTo<StartScene>();

    protected override string BackgroundFile { get; } = Resources.Sprites.Codec2;
  }
}
