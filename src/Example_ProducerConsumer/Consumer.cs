/*
 * Takes numbers from a producer by handshake: once the ready signal has risen and fallen, it waits
 * a random delay, prints the value with the simulation time and pulses acknowledge high for one
 * rising clock edge.
 */
using System;
using ESysNet;
using ESysNet.Ports;
using ESysNet.Signals;
using ESysNet.Attributes;

namespace Producer_Consumer_Example
{
  /// <summary>
  /// Bei der Ausgabe einer Zahl wird eine zufällige Wartezeit eingeplant.
  /// </summary>
  public class Consumer : BaseModule
  {
    public outBool ackOut;
    public inBool readyIn;
    public inInt dataIn;
    public Clock clk;

    Random random = new Random();

    Event dataReadyEvent;

    public override void BindingPhase()
    {
      // Takes the change event of the signal bound to readyIn, so the port must be assigned before
      // this runs.
      if (readyIn is BoolSignal)
        dataReadyEvent = (readyIn as BoolSignal).sensitive;
      base.BindingPhase();
    }

    [ThreadProcessAttribute]
    void Run ()
    {
      ackOut.Value = false;
      while (true)
      {
        Wait(dataReadyEvent);
        while (readyIn.Value)
          Wait(dataReadyEvent);
        // Next(3, 8) excludes 8, so the delay is 3 to 7 clock periods.
        uint delay = (uint)random.Next(3, 8);
        Wait( delay * clk.Period);
        int data = dataIn.Value;
        Console.WriteLine("New Value :  " + data + ", t=" + CurrentTime);
        ackOut.Value = true;
        Wait(clk.posedge);
        ackOut.Value = false;
      }

    }


  }
}
