/*
 * Static event hub for lap and wrong-way notices; each trigger raises its event only when it has
 * subscribers, and sender and arguments default to null.
 */
using System;
using MonoGame.FourEngine;

namespace LeMangeurDEnfants.Core
{
  public static class MessageCenter
  {
    public static event EventHandler NewLap;
    public static event EventHandler WrongWay;

    public static void TriggerNewLap(object sender = null, EventArgs e = null)
    {
      NewLap?.Invoke(sender, e);
    }

    public static void TriggerWrongWay(object sender = null, EventArgs e = null)
    {
      WrongWay?.Invoke(sender, e);
    }
  }
}
