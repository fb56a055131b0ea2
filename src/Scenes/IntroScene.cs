/*
 * Opening dialogue scene. It supplies the briefing lines that CodecScene shows one at a time over
 * the first codec backdrop. After the last line has been shown, the next timer expiry or click
 * navigates the hosting DrawingSurface to GameScene.
 */
using System.Collections.Generic;
using MonoGame.FourEngine;

namespace LeMangeurDEnfants.Core.Scenes
{
  public class IntroScene : CodecScene
  {
    /// <summary>
    /// CodecScene copies every yielded string into its queue in its constructor, so they are shown
    /// in this order.
    /// </summary>
    protected override IEnumerable<string> GetDialog()
    {
      // Line breaks are embedded as \r\n, and the text entity receives each string whole, so any
      // change to the layout is made inside these strings.
      yield return "Colonel: Snake, you are being\r\ndeployed to a top secret mission.\r\n\r\nWe couldn't uncover the details\r\nbefore you reach the destination.";
      yield return "Snake: Got it, Colonel.\r\nI just got to the facility.\r\n\r\nI see some militia activity but\r\nthey have no signs or labels. \r\nThey look like mercenaries. \r\nWho are they working for?";
      yield return "Colonel: Zero. He had a project\r\nto create your clones in 70s.";
      yield return "Snake: I know.\r\n\"Les enfants terribles\".";
      yield return "Colonel: Right. He stole some\r\nsamples back then and successfully\r\ncreated 5 new children.\r\n\r\nBut he betrayed the Cipher and \r\nstole the children.";
      yield return "Snake: Why? He knows the Cipher\r\nstill has the materials to build\r\nmuch more.\r\n\r\nHe cannot use them against the\r\norganization.";
      yield return "Colonel: He's not planning \r\nto use them. He keeps them as\r\nhostages and tries to exchange \r\nthem with the Soviets for the\r\nnew model of Shagokhod.";
      yield return "Colonel: It's an atomic carrying\r\nmetal gear that can wipe both\r\nCipher and Patriots from the earth\r\nin one shot.";
      yield return "Snake: If he got the deal\r\nhe'll get the nukes and the Soviets\r\nget the genetic material to build \r\nan army of clones without any \r\ntraces to them. That's bad. \r\n\r\nHow do we stop them?";
      yield return "Colonel: Secure the hostages.";
      yield return "Snake: That's smart.\r\n\r\nWe take the hostages, \r\nhe has nothing to trade for \r\nthe Shagokhod.";
      yield return "Colonel: Your objective is \r\nto free every hostage, \r\nthen proceed with them \r\nto the extraction point. \r\n\r\nYou should remain uncovered \r\nand not raise the alarm.";
      yield return "Colonel: Then it will look \r\nthey just found a way out on\r\ntheir own and Zero would \r\nnot suspect us.";
      yield return "Snake: He won't.";
    }

    /// <summary>
    /// The as cast yields null when the scene is not hosted by a DrawingSurface, and then the call
    /// is skipped.
    /// </summary>
    protected override void OnDialogEnd() => (DrawingSurface as DrawingSurface)?.NavigateTo<GameScene>();

    /// <summary>
    /// The initialiser runs before CodecScene's constructor, which reads this property to build the
    /// backdrop.
    /// </summary>
    protected override string BackgroundFile { get; } = Resources.Sprites.Codec1;
  }
}
