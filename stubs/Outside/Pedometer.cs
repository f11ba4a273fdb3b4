// Stand-in for PedometerU.Pedometer (the step sensor): each live pedometer hears the steps that the
// host reports, as a running count since it started and a distance.
using System;
using System.Collections.Generic;

namespace PedometerU
{
    public class Pedometer : IDisposable
    {
        private static readonly List<Pedometer> live = new List<Pedometer>();
        private readonly Action<int, double> callback;

        public int lastestSteps { get; private set; }

        public Pedometer(Action<int, double> stepCallback)
        {
            callback = stepCallback;
            live.Add(this);
        }

        /// <summary>The player walks: every live pedometer reports its new running count.</summary>
        public static void Walk(int steps)
        {
            foreach (Pedometer pedometer in live.ToArray())
            {
                pedometer.lastestSteps += steps;
                pedometer.callback(pedometer.lastestSteps, pedometer.lastestSteps * 0.75);
            }
        }

        public void Dispose()
        {
            live.Remove(this);
        }
    }
}
