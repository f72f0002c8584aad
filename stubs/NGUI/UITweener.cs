// Stand-in for NGUI's UITweener: moves a factor from 0 to 1 (or back) over `duration` seconds of unscaled time.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    // Seconds a full play takes.
    public float duration = 1f;

    // Run once each time a play reaches its end.
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float factor;
    private bool forward = true;
    private bool playing;

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    // Puts the tween back at the start of its current direction and applies that value.
    public void ResetToBeginning()
    {
        factor = forward ? 0f : 1f;
        OnUpdate(factor);
    }

    public void AddOnFinished(EventDelegate.Callback call)
    {
        onFinished.Add(new EventDelegate(call));
    }

    public void RemoveOnFinished(EventDelegate del)
    {
        onFinished.Remove(del);
    }

    private void Play(bool playForward)
    {
        forward = playForward;
        playing = true;
        enabled = true;
    }

    private void Update()
    {
        if (!playing)
        {
            return;
        }

        float end = forward ? 1f : 0f;
        if (duration <= 0f)
        {
            factor = end;
        }
        else
        {
            float step = Time.unscaledDeltaTime / duration;
            factor = forward ? Mathf.Min(1f, factor + step) : Mathf.Max(0f, factor - step);
        }
        OnUpdate(factor);

        if (factor == end)
        {
            // Stopped before the callbacks, so a callback may start a new play.
            playing = false;
            EventDelegate.Execute(onFinished);
        }
    }

    // Applies the tween's value for a factor from 0 (start) to 1 (end).
    protected abstract void OnUpdate(float factor);
}
