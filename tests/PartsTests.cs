/*
 * Exercises the smaller components in a loaded scene: the input manager's per-player arrays, Timer
 * and IntervalTimer with their finished events, the tide controller's animators, colliders and
 * water texture, and Follow. Each test sets fields or input directly, runs simulated time through
 * Engine.Run and checks the resulting state.
 */
using System;
using UnityEngine;
using Xunit;

public class PartsTests : SceneTest
{
    [Fact]
    public void The_input_manager_reads_sticks_dpad_and_buttons_each_frame()
    {
        Load();
        Input.SetAxis("LStick_X_P3", 1);
        Input.SetAxis("Dpad_Y_P2", -1);
        Input.PressButton("Button_2_P4");
        // The arrays are indexed by the player number in the axis name, so P3, P2 and P4 land at
        // indexes 3, 2 and 4.
        Engine.Run(0);
        Input.SetAxis("Dpad_Y_P2", 0);
        InputManager input = InputManager.inputMan;
        Assert.Equal(1, input.LStickX[3]);
        // A full right stick turns forward (0, 0, 1) into +x, checked to 3 decimals.
        Assert.Equal(1, (input.LStickRotation[3] * new Vector3(0, 0, 1)).x, 3);
        // The D-pad was reset to 0 after the frame, yet DpadY still holds -1, so values are
        // sampled once per frame.
        Assert.Equal(-1, input.DpadY[2]);
        Assert.True(input.Button_2_Pressed[4]);
        Assert.False(input.Button_1_Pressed[4]);
        // A second frame clears Button_2_Pressed, so a press counts only in the frame it happened.
        Engine.Run(0);
        Assert.False(input.Button_2_Pressed[4]);
    }

    [Fact]
    public void The_timer_counts_to_its_goal_and_waits_while_paused()
    {
        Load();
        var timer = new GameObject("Timer").AddComponent<Timer>();
        int events = 0;
        timer.timerFinishedEvent += (sender, e) => events++;
        timer.goal = 0.5f;
        timer.start();
        // After 0.2 s of a 0.5 s goal the timer is paused; time stays frozen over the next 0.5 s,
        // and after resuming the remaining 0.3 s elapse within 0.5 s, giving exactly one event.
        Engine.Run(0.2f);
        timer.pause();
        float paused = timer.time;
        Engine.Run(0.5f);
        Assert.Equal(paused, timer.time);
        Assert.Equal(0, events);
        timer.resume();
        Engine.Run(0.5f);
        Assert.Equal(1, events);
        Assert.Equal(Timer.TimerState.FINISHED, timer.state);
        timer.reset();
        Assert.Equal(0, timer.time);

        // Without an end after the event the timer pauses, raises nothing more, and start resumes it.
        timer.doNotEndAfterEvent = true;
        timer.start();
        // One second passes the 0.5 s goal once; the count stays at 2 instead of rising further,
        // and the timer ends PAUSED rather than FINISHED.
        Engine.Run(1);
        Assert.Equal(2, events);
        Assert.Equal(Timer.TimerState.PAUSED, timer.state);
        timer.reset();
        timer.start();
        // After reset, 0.7 s exceeds the 0.5 s goal again, giving the third event.
        Engine.Run(0.7f);
        Assert.Equal(3, events);
    }

    [Fact]
    public void The_interval_timer_raises_its_event_at_next_call_unless_stopped()
    {
        Load();
        var timer = new GameObject("IntervalTimer").AddComponent<IntervalTimer>();
        int events = 0;
        timer.timerFinishedEvent += (sender, e) => events++;
        // nextCall is an absolute DateTime, not a duration; no event comes after 0.2 s of running,
        // but one does after 0.7 s.
        timer.nextCall = DateTime.Now.AddSeconds(0.5);
        timer.startTimer();
        Engine.Run(0.2f);
        Assert.Equal(0, events);
        Engine.Run(0.5f);
        Assert.Equal(1, events);

        timer.nextCall = DateTime.Now.AddSeconds(0.3);
        timer.startTimer();
        // Stopping right after starting suppresses the pending call, so the count stays at 1.
        timer.stopTimer();
        Engine.Run(0.5f);
        Assert.Equal(1, events);
    }

    [Fact]
    public void The_tide_switches_both_animators_and_eases_the_water_texture()
    {
        Load();
        TideController tide = game.tideController;
        // The test depends on the scene hierarchy order: the blender is the first grandchild, the
        // water blocks sit two levels under it, and the water renderer is its third child.
        Transform blender = tide.transform.GetChild(0).GetChild(0);
        // After loading, the tide starts active, with Activate set on both animators.
        Assert.True(tide.transform.GetChild(0).GetComponent<Animator>().GetBool("Activate"));
        Assert.True(blender.GetComponent<Animator>().GetBool("Activate"));
        tide.DeactivateTide();
        Assert.False(tide.transform.GetChild(0).GetComponent<Animator>().GetBool("Activate"));
        Assert.False(blender.GetComponent<Animator>().GetBool("Activate"));
        foreach (Transform block in blender.GetChild(0).GetChild(0))
        {
            // Deactivating swaps every block's collider onto the shared waterCollisionMesh.
            Assert.Same(tide.waterCollisionMesh, block.GetComponent<MeshCollider>().sharedMesh);
        }

        Material water = blender.GetChild(2).GetComponent<Renderer>().material;
        // The water texture scale starts at 5 on x, is near 4 after 2 s and has settled between 3
        // and 3.1 after 4.3 s, so it eases from 5 toward 3.
        Assert.Equal(5, water.GetTextureScale("_MainTex").x, 2);
        Engine.Run(2);
        Assert.InRange(water.GetTextureScale("_MainTex").x, 3.5f, 4.5f);
        Engine.Run(2.3f);
        Assert.InRange(water.GetTextureScale("_MainTex").x, 3, 3.1f);
    }

    [Fact]
    public void Follow_keeps_its_object_above_its_parent_once_assigned()
    {
        Load();
        var follow = new GameObject("Follow").AddComponent<Follow>();
        follow.height = 2;
        follow.scale = 0.5f;
        Engine.Run(0);
        // Without myParent the object stays at the origin.
        Assert.Equal(Vector3.zero, follow.transform.position);
        follow.myParent = game.player1.myBoat.transform;
        Engine.Run(0);
        // Once a parent is set, y equals height 2 and every axis of the local scale equals scale
        // 0.5.
        Assert.Equal(new Vector3(-5, 2, -12), follow.transform.position);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), follow.transform.localScale);
    }
}
