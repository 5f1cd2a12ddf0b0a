/*
 * Counts up and down under a lock on the counter instance, raising LeavingZero when an increment
 * starts at zero and ReachingZero when a decrement lands on zero. Interlock returns a disposable
 * that increments on creation and decrements on Dispose, raising the count for a using block's
 * duration.
 */
using System;

namespace SolvoTo {
    /// <summary>
    /// Basic counter. Thread-safe for concurrent access.
    /// </summary>
    public class Counter {
        public int Value{get; protected set;}
        
        public event EventHandler LeavingZero;
        public event EventHandler ReachingZero;
        
        public int Increment(){
            lock(this){
                // Post-increment tests the old value, so this fires only on the 0 to 1 step.
                if(Value++ == 0 && LeavingZero != null){
                    LeavingZero.Invoke(this,EventArgs.Empty);
                }
                return Value;        
            }
        }
        public int Decrement(){
            lock(this){
                // Pre-decrement tests the new value: 1 to 0 fires, 0 to -1 does not.
                if(--Value == 0 && ReachingZero != null){
                    ReachingZero.Invoke(this,EventArgs.Empty);
                }
                return Value;
            }
        }
        
        public CounterInterlock Interlock(){
            return new CounterInterlock(this);
        }
        public class CounterInterlock : IDisposable{
            private Counter cntr;
            public CounterInterlock(Counter cntr){
                this.cntr = cntr;
                cntr.Increment();
            }
            public void Dispose(){
                cntr.Decrement();
            }
        }
        
        public static implicit operator int(Counter c){
            return c.Value;
        }
        public override string ToString(){
            return Value.ToString();
        }
    }
}
