/*
 * Wires the producer and consumer together: one shared clock and three signals carry data and
 * ready from producer to consumer and acknowledge back.
 */
using System;
using ESysNet;
using ESysNet.Signals;

namespace Producer_Consumer_Example
{
  public class ProducerConsumerModel : SystemModel 
  {
    IntSignal data = new IntSignal();
    BoolSignal acknowledge = new BoolSignal();
    BoolSignal dataReady = new BoolSignal();

    Clock clk = new Clock(10);
    Consumer consumer = new Consumer();
    Producer producer = new Producer();

    public ProducerConsumerModel(ISystemManager manager, string name)
      :base(manager, name)
    {
      producer.clk = clk;
      consumer.clk = clk;

      // Each pair of ports gets the same signal object, so what one module writes is what the
      // other reads.
      producer.ackIn = acknowledge;
      consumer.ackOut = acknowledge;

      producer.readyOut = dataReady;
      consumer.readyIn = dataReady;

      producer.dataOut = data;
      consumer.dataIn = data;
    }

    public static void Main(string[] args)
    {
      Simulator simulator = new Simulator();

      ProducerConsumerModel system = new ProducerConsumerModel(simulator, "PCModel");
      simulator.Run(1000);

      // Waits for a line of input so the console output stays visible after the run.
      Console.ReadLine();
    }
  }
}
