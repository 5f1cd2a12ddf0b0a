/*
 * xUnit tests asserting that Counter raises events only when its value crosses zero, and that Flag
 * stays true while any Interlock scope is open.
 */
using System.Collections.Generic;
using SolvoTo;
using Xunit;

namespace Tests
{
    public class SolvoToTests
    {
        [Fact]
        public void CounterFiresOnlyOnZeroCrossings()
        {
            Counter c = new Counter();
            List<string> log = new List<string>();
            // The handlers log c.Value when each event fires, so the log shows the value after the
            // change, and the steps from 1 to 2 and from 2 to 1 log nothing.
            c.LeavingZero += (s, e) => log.Add("leave" + c.Value);
            c.ReachingZero += (s, e) => log.Add("reach" + c.Value);
            c.Increment();
            c.Increment();
            c.Decrement();
            c.Decrement();
            Assert.Equal(new[] { "leave1", "reach0" }, log);
        }

        [Fact]
        public void FlagIsSetWhileInterlocked()
        {
            Flag f = new Flag();
            Assert.False(f);
            using (f.Interlock())
            {
                using (f.Interlock())
                    Assert.True(f);
                // The flag is still set after the inner scope closes, because the outer scope is
                // still open.
                Assert.True(f);
            }
            Assert.False(f);
        }
    }
}
