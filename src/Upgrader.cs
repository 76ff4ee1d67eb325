/*
 * Times a single upgrade of a command. The constructor resets it to NOT_STARTED with a zero timer,
 * and StartUpgrade switches it to UPGRADING. From then on Update adds each delta, and once the
 * timer exceeds time.value, or 1 s with the quick-build debug flag, it clamps the timer, raises
 * the command's EVENT_UPGRADE_DONE and sets COMPLETE. GetRate gives timer over time, so 3 of 12 s
 * gives 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

public class Upgrader
{
    public enum State
    {
        NOT_STARTED,
        UPGRADING,
        COMPLETE
    }

    public EqCmd cmd;
    public SuperValue<float> time;
    public SuperValue<float> cost_metal;
    public State state;
    private float timer;

    public Upgrader(EqCmd cmd_, SuperValue<float> time_, SuperValue<float> cost_metal_)
    {
        this.cmd = cmd_;
        this.time = time_;
        this.cost_metal = cost_metal_;
        this.Reset();
    }

    public void Update(float delta_time)
    {
        if (this.state != State.UPGRADING)
        {
            return;
        }

        this.timer += delta_time;

        if (this.timer > this.time.value || (STG_Debug.use_quick_build && this.timer > 1f))
        {
            // Clamping, also after a quick-build finish, makes GetRate end at exactly 1.
            this.timer = this.time.value;
            if(cmd.EVENT_UPGRADE_DONE != null)
            {
                this.cmd.EVENT_UPGRADE_DONE?.Invoke();
            }
            
            this.state = State.COMPLETE;
        }
    }

    public bool IsDone()
    {
        return (this.state == State.COMPLETE);
    }

    public void Reset()
    {
        this.state = State.NOT_STARTED;
        this.timer = 0f;
    }

    public void StartUpgrade()
    {
        this.state = State.UPGRADING;
    }

    /// <summary>
    /// Checks the timer rather than the state, so it stays false after StartUpgrade until an Update
    /// with a positive delta.
    /// </summary>
    public bool IsStarted()
    {
        return (this.timer > 0f);
    }

    public float GetRate()
    {
        return this.timer / this.time.value;
    }
}
