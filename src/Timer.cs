using System;
using UnityEngine;

/// <summary>
/// A countdown ticked by its owner through UpdateTimer; OnComplete is raised once, at zero.
/// </summary>
public class Timer
{
    public event Action OnComplete;

    public float TimeToEnd { get; private set; }

    private bool isRunning;

    public Timer(float seconds)
    {
        TimeToEnd = seconds;
    }

    public void Run()
    {
        isRunning = true;
    }

    public void UpdateTimer()
    {
        if (!isRunning)
        {
            return;
        }

        TimeToEnd -= Time.deltaTime;

        if (TimeToEnd <= 0)
        {
            TimeToEnd = 0;
            isRunning = false;
            OnComplete?.Invoke();
        }
    }
}
