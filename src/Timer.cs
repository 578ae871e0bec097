/*
 * Runs callbacks on Unity's main thread after a delay or repeatedly. System.Threading.Timer
 * callbacks only enqueue the Action from pool threads, and Update drains that queue every frame
 * and invokes each action there. A lazily found or created singleton owns the queue and a
 * dictionary of live timers keyed by the timer's hash code, which is also the id returned for
 * Stop. Timeouts remove and dispose themselves when they fire; intervals keep running until
 * stopped.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using System;

public class Timer : MonoBehaviour
{
	
		/* Singleton instance for enqueueing methods from different threads */

		private static Timer _instance;
		/// <summary>
		/// Shared by timer threads and the main thread, and guarded by lock(queue).
		/// </summary>
		Queue<Action> queue;
		/// <summary>
		/// Keyed by the timer's GetHashCode; Dictionary.Add throws if two timers ever share a key.
		/// </summary>
		Dictionary<int, System.Threading.Timer> timersBuffer;
		private const int bufferSize = 64;

		private static Timer instance {
				get {
						if (_instance == null){
								_instance = FindObjectOfType<Timer>();
				
								if(_instance == null) {
										GameObject container = new GameObject("Timer");
										// Kept across scene loads, so the timers it holds can still be stopped.
										DontDestroyOnLoad(container);
										_instance = container.AddComponent<Timer>();
								}

								if (_instance == null){
										throw new Exception("class Timer : MonoBehaviour => _instance == null");
								}
						}

						return _instance;
				}
		}

		private void Awake() {
				// bufferSize only sets the starting capacity; both collections grow past 64.
				queue = new Queue<Action> (bufferSize);
				timersBuffer = new Dictionary<int, System.Threading.Timer>(bufferSize);
		}

		private void Update() {
				TriggerEnqueuedActions();
		}

		/* Enqueued timers and methods are triggered here on the main thread */
		private void TriggerEnqueuedActions() {
				if (queue.Count > 0) {

						// Each action is dequeued under the lock but invoked outside it, and
						// anything enqueued while draining runs in the same frame.
						while (queue.Count > 0) {
							
							Action action;
							lock(queue) {
									action = queue.Dequeue ();
							}
							action ();
						}
			
				}

		}

		/* Requests Timeout */
		public static int Timeout(Action callback, int interval) {

				// interval is the one-shot due time in milliseconds.
				return instance._Timeout(callback, interval);
		}

		/* Requests Interval */
		public static int Interval(Action callback, int delay, int interval){

				// delay is the first due time and interval the period, both in milliseconds.
				return instance._Interval(callback, delay, interval);
		}

		/* Stops the timer that id passed by */
		public static void Stop(int hashCode)
		{
				instance._Stop(hashCode);
		}

		/* Timeout implementation */
		private int _Timeout(Action callback, int interval) {

				System.Threading.Timer timer = null;
				int hashCode;

				// Construction and registration share this lock, and the callback takes it too, so
				// even with interval 0 the callback cannot try to remove the timer before Add has
				// run.
				lock(timersBuffer) {
						timer = new System.Threading.Timer(new TimerCallback((state) =>
						{

								lock(timersBuffer) {
										lock(timer) {
												if (timersBuffer.ContainsKey(timer.GetHashCode())) {
														timersBuffer.Remove(timer.GetHashCode());
												}

												// The timer is stopped and disposed before the
												// callback is queued, so a later Stop with this id
												// finds nothing and does nothing.
												timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
												timer.Dispose();
										}
										timer = null;
								}
								
								lock(queue) {
										queue.Enqueue(callback);
								}
						}), null, interval, System.Threading.Timeout.Infinite);

						timersBuffer.Add(timer.GetHashCode(), timer);
						hashCode = timer.GetHashCode();
				}
				return hashCode;
		}

		/* Interval implementation */
		private int _Interval(Action callback, int delay, int interval) {

				System.Threading.Timer t = null;

				// This timer never removes itself; it keeps enqueuing the callback every period
				// until _Stop disposes it.
				t = new System.Threading.Timer(new TimerCallback((o) => {

						lock(queue) {
								queue.Enqueue(callback);
						}


				}), null, delay, interval);

				// Registration happens after construction, so with delay 0 the callback may
				// already have queued work before Add; that only enqueues the callback.
				lock(timersBuffer) {
						timersBuffer.Add (t.GetHashCode(), t);
				}
				return t.GetHashCode();
		}

		/* Kills the timer that is passed by */
		private void _Stop(int hashCode)
		{

				lock(timersBuffer) {
						// Unknown ids, and ids of timeouts that have already fired, are ignored.
						if (timersBuffer.ContainsKey(hashCode)) {
								System.Threading.Timer toStop = timersBuffer[hashCode];
								toStop.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
								toStop.Dispose();
								toStop = null;

								timersBuffer.Remove(hashCode);
						}
				}
		}
}
