using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Counts up to goal using frame time and raises timerFinishedEvent once the goal is reached.
/// </summary>
public class Timer : MonoBehaviour {

	public float goal;
	public TimerState state;
	public bool doNotEndAfterEvent;
	public bool isResume;

	private float current;

	public delegate void TimerFinishedHandler(System.Object sender, System.EventArgs e);
	public event TimerFinishedHandler timerFinishedEvent;

	public enum TimerState 
	{
		PAUSED,
		RUNNING,
		FINISHED
	}

	public float time
	{
		get { return current; }
		private set { current = value; }
	}
	
	public void start() 
	{
		// A FINISHED timer cannot be restarted; reset() sets it back to PAUSED so it can.
		if (state == TimerState.FINISHED) { return; }
		// Resuming does not start a second tick coroutine.
		if(isResume)
		{
			print("start resume");
			state = TimerState.RUNNING;
		} else {
			state = TimerState.RUNNING;
			StartCoroutine("tick");
		}

	}
	
	public IEnumerator tick() {
		while (state != TimerState.FINISHED) 
		{
			// When paused, this waits frame after frame without counting.
			if (state == TimerState.PAUSED) { yield return null; continue; }

			// The 0.001 margin lets float error still count as reaching the goal.
			if (goal - time < 0.001 || time > goal) 
			{
				if(state == TimerState.RUNNING) {time = goal;} // we just need to make sure that we don't set the time in the next function
				if (timerFinishedEvent != null) 
				{
					timerFinishedEvent(this, new System.EventArgs());
				}
				if (doNotEndAfterEvent) 
				{
					pause();
					// With doNotEndAfterEvent the timer pauses and marks isResume, so a later
					// start() continues without a new coroutine.
					isResume = true;
					yield return null;
				} else {
					state = TimerState.FINISHED;
					yield break;
				}
				
			}
			time += Time.deltaTime;
			yield return null;
		}
	}
	
	public void pause ()
	{
		state = TimerState.PAUSED;
	}
	
	public void resume ()
	{
		//finished is really the same as always running
		if (state == TimerState.FINISHED) { return; }
		state = TimerState.RUNNING;
	}
	
	public void reset ()
	{
		time = 0;
		state = TimerState.PAUSED;
	}
	
}
