// Stand-in phone: its main thread, one queue of callbacks pumped on the thread that drives the
// phone, so handlers, BeginInvokeOnMainThread, timers and continuations run in order.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace Phone
{
    public class Petlja : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> red = new BlockingCollection<(SendOrPostCallback, object)>();
        Thread nit;
        int operacije;
        static int zahtjevi;

        // HTTP requests in flight, of this app or any other: the phone waits for their answers.
        static readonly System.Diagnostics.ActivityListener mreza = Slusaj();

        static System.Diagnostics.ActivityListener Slusaj()
        {
            var slusalac = new System.Diagnostics.ActivityListener
            {
                ShouldListenTo = izvor => izvor.Name == "System.Net.Http",
                Sample = (ref System.Diagnostics.ActivityCreationOptions<System.Diagnostics.ActivityContext> _) => System.Diagnostics.ActivitySamplingResult.AllData,
                ActivityStarted = _ => Interlocked.Increment(ref zahtjevi),
                ActivityStopped = _ => Interlocked.Decrement(ref zahtjevi),
            };
            System.Diagnostics.ActivitySource.AddActivityListener(slusalac);
            return slusalac;
        }

        public Action<Exception> Pad;

        public bool NaNiti => Thread.CurrentThread == nit;

        /// <summary>
        /// The thread that drives the phone is its main thread.
        /// </summary>
        public void Udji()
        {
            nit = Thread.CurrentThread;
            SetSynchronizationContext(this);
        }

        // async void methods in flight: each one has started and not yet finished.
        public int Operacije => operacije;

        public override void Post(SendOrPostCallback d, object state) => red.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (NaNiti) { d(state); return; }
            using (var gotovo = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { gotovo.Set(); } }, state);
                gotovo.Wait();
            }
        }

        public override void OperationStarted() => Interlocked.Increment(ref operacije);

        public override void OperationCompleted() => Interlocked.Decrement(ref operacije);

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Runs callbacks until the app waits only on the user: nothing queued for a short while
        /// and no work in flight beyond what <paramref name="ceka"/> says is waiting on the user
        /// (an open dialog). Gives up after <paramref name="najduze"/> in any case.
        /// </summary>
        public void Pumpaj(Func<bool> ceka, TimeSpan najduze)
        {
            var ukupno = Stopwatch.StartNew();
            var mirno = Stopwatch.StartNew();
            while (ukupno.Elapsed < najduze)
            {
                if (red.TryTake(out var posao, 10))
                {
                    Izvrsi(posao);
                    mirno.Restart();
                }
                else if (mirno.ElapsedMilliseconds >= 60 && zahtjevi == 0 && ceka())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Runs callbacks for a fixed time, as when the user waits.
        /// </summary>
        public void Cekaj(TimeSpan koliko)
        {
            var sat = Stopwatch.StartNew();
            while (sat.Elapsed < koliko)
            {
                var ostalo = koliko - sat.Elapsed;
                if (red.TryTake(out var posao, ostalo > TimeSpan.Zero ? ostalo : TimeSpan.Zero)) Izvrsi(posao);
            }
        }

        void Izvrsi((SendOrPostCallback, object) posao)
        {
            try
            {
                posao.Item1(posao.Item2);
            }
            catch (Exception e)
            {
                Pad?.Invoke(e);
            }
        }
    }
}
