// The phone's main thread: one thread that runs all app code, one posted item at a time, as the
// SynchronizationContext of that thread. It counts what is still to come (posted items, async void
// methods in flight, HTTP requests in flight) so the device can wait until the app is idle.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace StandIn.Device
{
    sealed class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new();
        readonly Thread thread;
        int pending, operations;
        long lastActivity = Environment.TickCount64;

        public MainThread(Action<Exception> onError)
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var (callback, state) in queue.GetConsumingEnumerable())
                {
                    try { callback(state); }
                    catch (Exception e) { onError(e); }
                    finally { Interlocked.Decrement(ref pending); Touch(); }
                }
            }) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref pending);
            try { queue.Add((d, state)); }
            catch (InvalidOperationException) { Interlocked.Decrement(ref pending); }  // the phone is off
        }

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
            Touch();
        }

        /// <summary>Runs f on the main thread and returns its result (exceptions come back to the caller).</summary>
        public T Invoke<T>(Func<T> f)
        {
            if (Thread.CurrentThread == thread)
                return f();
            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(_ =>
            {
                try { result = f(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            }, null);
            if (!done.Wait(TimeSpan.FromSeconds(30)))
                throw new TimeoutException("the main thread did not answer in 30 s");
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        /// <summary>Waits until nothing is posted, no async void method nor HTTP request is in flight,
        /// and nothing has happened for <paramref name="quiet"/>; false if that takes longer than cap.
        /// While <paramref name="waitingForUser"/> (a dialog is open), async void methods in flight
        /// don't count: they wait for the answer.</summary>
        public bool WaitIdle(TimeSpan quiet, TimeSpan cap, Func<bool> waitingForUser)
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < cap)
            {
                if (Volatile.Read(ref pending) == 0 && (Volatile.Read(ref operations) == 0 || waitingForUser()) && HttpWatch.InFlight == 0
                    && Environment.TickCount64 - Math.Max(Interlocked.Read(ref lastActivity), HttpWatch.LastActivity) >= quiet.TotalMilliseconds)
                    return true;
                Thread.Sleep(10);
            }
            return false;
        }

        /// <summary>Stops the thread; whatever is posted afterwards is dropped.</summary>
        public void Quit() => queue.CompleteAdding();

        void Touch() => Interlocked.Exchange(ref lastActivity, Environment.TickCount64);
    }

    /// <summary>Counts the HttpClient requests in flight in this process (from HttpClient's own
    /// diagnostic events), since an awaited request leaves nothing posted on the main thread.</summary>
    static class HttpWatch
    {
        static int inFlight;
        static long lastActivity;

        public static int InFlight => Volatile.Read(ref inFlight);
        public static long LastActivity => Interlocked.Read(ref lastActivity);

        static int started;

        public static void EnsureStarted()
        {
            if (Interlocked.Exchange(ref started, 1) == 0)
                Start();
        }

        static void Start() => DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                {
                    if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                        Interlocked.Increment(ref inFlight);
                    else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                        Interlocked.Decrement(ref inFlight);
                    Interlocked.Exchange(ref lastActivity, Environment.TickCount64);
                }), (name, _, _) => name.StartsWith("System.Net.Http.HttpRequestOut"));
        }));

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) => this.next = next;
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }
}
