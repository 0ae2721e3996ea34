// Stand-in for the ESys.NET library, which cannot be had here: a small discrete-event kernel
// with only what Producer, Consumer and ProducerConsumerModel call. Each thread process runs
// on a thread of its own; the kernel resumes one at a time, in order of simulated time.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using ESysNet.Attributes;

namespace ESysNet.Attributes
{
  public class ThreadProcessAttribute : Attribute
  {
  }
}

namespace ESysNet.Ports
{
  public interface inBool { bool Value { get; } }
  public interface outBool { bool Value { set; } }
  public interface inInt { int Value { get; } }
  public interface outInt { int Value { set; } }
}

namespace ESysNet.Signals
{
  public class BoolSignal : Ports.inBool, Ports.outBool
  {
    bool value;
    public Event sensitive = new Event();

    public bool Value
    {
      get { return value; }
      set
      {
        if (this.value != value)
          sensitive.Notify();
        this.value = value;
      }
    }
  }

  public class IntSignal : Ports.inInt, Ports.outInt
  {
    public int Value { get; set; }
  }
}

namespace ESysNet
{
  public interface ISystemManager
  {
    void Add(SystemModel model);
  }

  public class SystemModel
  {
    public SystemModel(ISystemManager manager, string name)
    {
      manager.Add(this);
    }
  }

  public class Event
  {
    internal List<SemaphoreSlim> waiting = new List<SemaphoreSlim>();

    internal void Notify()
    {
      foreach (var process in waiting)
        Simulator.Schedule(process, Simulator.Now);
      waiting.Clear();
    }
  }

  public class BaseModule
  {
    public virtual void BindingPhase()
    {
    }

    public ulong CurrentTime => Simulator.Now;

    public void Wait(Event e)
    {
      e.waiting.Add(Simulator.current);
      Simulator.Suspend();
    }

    public void Wait(ulong time)
    {
      Simulator.Schedule(Simulator.current, Simulator.Now + time);
      Simulator.Suspend();
    }
  }

  public class Clock : BaseModule
  {
    public readonly ulong Period;
    public Event posedge = new Event();

    public Clock(ulong period)
    {
      Period = period;
    }

    [ThreadProcess]
    void Tick()
    {
      while (true)
      {
        Wait(Period);
        posedge.Notify();
      }
    }
  }

  public class Simulator : ISystemManager
  {
    static PriorityQueue<SemaphoreSlim, (ulong, long)> queue = new();
    static SemaphoreSlim kernel = new SemaphoreSlim(0);
    static long count;
    [ThreadStatic] internal static SemaphoreSlim current;
    internal static ulong Now;
    List<SystemModel> models = new List<SystemModel>();

    public void Add(SystemModel model)
    {
      models.Add(model);
    }

    internal static void Schedule(SemaphoreSlim process, ulong time)
    {
      queue.Enqueue(process, (time, count++));
    }

    internal static void Suspend()
    {
      kernel.Release();
      current.Wait();
    }

    public void Run(ulong duration)
    {
      var modules = new List<BaseModule>();
      foreach (var model in models)
        foreach (var field in model.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
          if (field.GetValue(model) is BaseModule module)
            modules.Add(module);
      foreach (var module in modules)
        module.BindingPhase();
      foreach (var module in modules)
        foreach (var method in module.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
          if (method.IsDefined(typeof(ThreadProcessAttribute)))
          {
            var process = new SemaphoreSlim(0);
            Schedule(process, 0);
            new Thread(() => { current = process; process.Wait(); method.Invoke(module, null); }) { IsBackground = true }.Start();
          }
      while (queue.TryPeek(out var next, out var at) && at.Item1 <= duration)
      {
        queue.Dequeue();
        Now = at.Item1;
        next.Release();
        kernel.Wait();
      }
    }
  }
}
