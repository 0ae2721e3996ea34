/*
 * Produces a random number from 0 to 4 after a random wait of 3 to 7 clock periods, logging the
 * wait to standard error. It sets the data, raises ready for one rising clock edge, then waits
 * until acknowledge has risen and fallen again before the next round.
 */
using System;
using ESysNet;
using ESysNet.Ports;
using ESysNet.Signals;
using ESysNet.Attributes;

namespace Producer_Consumer_Example
{
  /// <summary>
  /// Der Producer wird nach einer bestimmten Wartezeit aktiviert. Es wird eine Zahl ausgegeben und auf die Bestätigung gewartet.
  /// </summary>
  public class Producer : BaseModule
  {
    public inBool ackIn;
    public outBool readyOut;
    public outInt dataOut;
    public Clock clk;
    Event acknowledgeEvent;
 

    Random random = new Random();

    [ThreadProcessAttribute]
    void Run()
    {
      readyOut.Value = false;
      while (true)
      {
        uint delay = (uint)random.Next(3, 8);
        Console.Error.WriteLine("Wait " + delay + " cycles");
        Wait( delay * clk.Period);
        int data = random.Next(0, 5);
        dataOut.Value = data;
        Wait(clk.posedge);
        readyOut.Value = true;
        Wait(clk.posedge);
        readyOut.Value = false;
        // Each acknowledge change wakes this; looping while it is high waits out the consumer's
        // one-edge pulse.
        Wait(acknowledgeEvent);
        while (ackIn.Value)
          Wait(acknowledgeEvent);
      }

    }

    public override void BindingPhase()
    {
      if (ackIn is BoolSignal)
        acknowledgeEvent = (ackIn as BoolSignal).sensitive;
      base.BindingPhase();
    }


  }
}
