/*
 * Runs the producer–consumer model's Main with the console redirected, reads each "New Value" line
 * from standard output as a value and time, and counts the "Wait N cycles" lines on standard
 * error. It needs at least two values and at most one more wait line than values.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Producer_Consumer_Example;
using Xunit;

public class ProducerConsumerTest
{
  [Fact]
  public void ConsumerTakesEachValueTheProducerHandsOver()
  {
    var output = new StringWriter();
    var error = new StringWriter();
    Console.SetOut(output);
    Console.SetError(error);
    Console.SetIn(new StringReader("\n"));
    ProducerConsumerModel.Main(new string[0]);

    var values = Regex.Matches(output.ToString(), @"New Value :  (-?\d+), t=(\d+)")
      .Select(m => (value: int.Parse(m.Groups[1].Value), time: int.Parse(m.Groups[2].Value))).ToList();
    int waits = Regex.Matches(error.ToString(), @"Wait \d+ cycles").Count;
    Assert.True(values.Count >= 2);
    // The difference must be 0 or 1: for example, 5 values allow 5 or 6 wait lines.
    Assert.InRange(waits - values.Count, 0, 1);
    for (int i = 0; i < values.Count; i++)
    {
      Assert.InRange(values[i].value, 0, 4);
      // Each time after the first must be at least one above the previous, so the times rise
      // strictly. Together with the next check, a run such as 10, 30, 40 passes.
      Assert.InRange(values[i].time, i > 0 ? values[i - 1].time + 1 : 10, 1000);
      Assert.Equal(0, values[i].time % 10);
    }
  }
}
