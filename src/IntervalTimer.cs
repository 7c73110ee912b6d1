/*
 * Polls a wall-clock deadline in a coroutine and raises timerFinishedEvent once it is reached.
 * Callers set nextCall, then call startTimer; stopTimer cancels polling before the deadline.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IntervalTimer : MonoBehaviour
{
    public System.DateTime nextCall;

    public delegate void TimerFinishedHandler(object sender, EventArgs e);
    public event TimerFinishedHandler timerFinishedEvent;

    // Start is called before the first frame update
    void Start()
    {   
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void startTimer()
    {
        // Started by name so that stopTimer can stop it with the same string.
        StartCoroutine("tick");
    }

    public void stopTimer()
    {
        StopCoroutine("tick");
    }

    public System.Collections.IEnumerator tick()
    {
        while (true)
        {
            System.DateTime current = System.DateTime.Now;
            // Fires when the deadline has passed or is within 100 ms, because the next check comes
            // 0.1 s later; with 80 ms left it fires now.
            if (current.CompareTo(nextCall) >= 0 || nextCall.Subtract(current).TotalMilliseconds <= 100)
            {
                timerFinishedEvent(this, new EventArgs());
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
