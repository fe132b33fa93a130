// Stand-in for the Android main thread's looper (android.os.Looper) as Xamarin.Forms.Platform.Android uses it:
// one thread that runs the app's UI work, one item at a time, from a queue. It is the thread's
// SynchronizationContext, so awaited calls made on it come back to it; it counts the async void handlers still
// running (OperationStarted/OperationCompleted). After each item it lets the renderer bring the screen up to
// date, as Android draws between messages. An exception that escapes an item stops the app, as a crash does.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class MainLooper : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<KeyValuePair<SendOrPostCallback, object>> queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();
        readonly Thread thread;
        int operations;
        bool running;
        bool stopped;
        long processed;

        MainLooper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        // The device's one main thread.
        public static MainLooper Main { get; } = new MainLooper();

        // Set by the renderer: brings what is on screen up to date after each item.
        public Action AfterEach { get; set; }

        // Told of an exception that escaped an item (the app crashed).
        public Action<Exception> Crashed { get; set; }

        public bool IsMainThread
        {
            get { return Thread.CurrentThread == thread; }
        }

        public int Operations
        {
            get { return Volatile.Read(ref operations); }
        }

        // Nothing queued and nothing running.
        public bool IsEmpty
        {
            get
            {
                lock (gate)
                {
                    return queue.Count == 0 && !running;
                }
            }
        }

        // How many items have run so far; it changes whenever the app did something.
        public long Processed
        {
            get { return Interlocked.Read(ref processed); }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
                Monitor.PulseAll(gate);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Exception error = null;
                Post(_ =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null);
                done.Wait();
                if (error != null)
                {
                    throw error;
                }
            }
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
        }

        // A new process of the app: handlers of the one before no longer count.
        public void ForgetOperations()
        {
            Interlocked.Exchange(ref operations, 0);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        public void Quit()
        {
            lock (gate)
            {
                stopped = true;
                Monitor.PulseAll(gate);
            }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                KeyValuePair<SendOrPostCallback, object> item;
                lock (gate)
                {
                    while (queue.Count == 0 && !stopped)
                    {
                        Monitor.Wait(gate);
                    }
                    if (stopped)
                    {
                        return;
                    }
                    item = queue.Dequeue();
                    running = true;
                }
                try
                {
                    item.Key(item.Value);
                    AfterEach?.Invoke();
                }
                catch (Exception e)
                {
                    Crashed?.Invoke(e);
                }
                finally
                {
                    Interlocked.Increment(ref processed);
                    lock (gate)
                    {
                        running = false;
                    }
                }
            }
        }
    }
}
