using System;
using System.Threading;
using Xunit;

namespace AuroraUIComponent.Tests
{
    internal static class Wait
    {
        /// <summary>Polls until the condition holds, for ten seconds at the most.</summary>
        public static void Until(Func<bool> condition)
        {
            var until = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < until)
            {
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }
    }
}
