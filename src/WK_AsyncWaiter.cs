/*
 * Runs several asynchronous leaderboard or achievement reports and calls one callback once all of
 * them have answered, passing true only if every report succeeded. Each report gets a completion
 * lambda feeding IncreaseCount, which counts finished and successful calls. Instances stay in a
 * static list until they finish, so they remain referenced while waiting.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public sealed class WK_AsyncWaiter
{
    public delegate void WK_ReportScoreDelegate(long value, string leaderBoardName, Action<bool> callBack);
    public delegate void WK_ReportProgressDelegate(string achievementName, double value, Action<bool> callBack);

    private int totalCalls;
    private int totalFinished;
    private int totalSuccesses;
    private Action<bool> callBack;

    static List<WK_AsyncWaiter> waiters = new List<WK_AsyncWaiter>();

    private WK_AsyncWaiter()
    {
    }

    public static WK_AsyncWaiter CreateReportScore(WK_ReportScoreDelegate function, List<WK_GameCenter.LeaderBoardVO> dict, Action<bool> callBack)
    {
        WK_AsyncWaiter waiter = new WK_AsyncWaiter();

        waiters.Add(waiter);
        waiter.callBack = callBack;
        waiter.AddAsyncScore(function, dict);

        return waiter;
    }

    public static WK_AsyncWaiter CreateReportProgress(WK_ReportProgressDelegate function, WK_GameCenter.LeaderBoardVO dict, Action<bool> callBack)
    {
        WK_AsyncWaiter waiter = new WK_AsyncWaiter();

        waiters.Add(waiter);
        waiter.callBack = callBack;
        waiter.AddAsyncProgress(function, dict);

        return waiter;
    }

    /// <summary>
    /// Entries with value -1 are not reported. If the last entry is -1 and nothing was started, the
    /// callback gets true at once: a list [-1, -1] reports nothing and succeeds, while [5, -1]
    /// waits for the one report of 5.
    /// </summary>
    public void AddAsyncScore(WK_ReportScoreDelegate function, List<WK_GameCenter.LeaderBoardVO> _list)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].value == -1)
            {
                if (i == _list.Count - 1 && totalCalls == 0)
                    callBack(true);
            }
            else
            {
                // increase the counter
                totalCalls += 1;
                Debug.Log("Adding " + _list[i].leaderBoardID+"("+_list[i].value+ ") to AsyncWaiter");
                function(_list[i].value, _list[i].leaderBoardID, (bool status) =>
                        {
                            IncreaseCount(status);
                        });
            }
        }
    }

    /// <summary>
    /// Starts a single achievement report using the entry's ID and value.
    /// </summary>
    public void AddAsyncProgress(WK_ReportProgressDelegate function, WK_GameCenter.LeaderBoardVO _list)
    {
        // increase the counter
        totalCalls += 1;
        Debug.Log("Adding " + _list.leaderBoardID + "(" + _list.value + ") to AsyncWaiter");
        function(_list.leaderBoardID, _list.value, (bool status) =>
                 {
                     IncreaseCount(status);
                 });
    }

    /// <summary>
    /// Example: three calls answering true, false, true finish on the third answer and pass false,
    /// since 2 successes do not equal 3 calls.
    /// </summary>
    void IncreaseCount(bool status)
    {
        totalFinished += 1;
        Debug.Log("finished " + totalFinished + " functions with current " + status);

        if (status)
            totalSuccesses += 1;

        if (totalFinished == totalCalls)
        {
            Debug.Log(StringExtensions.Bold(StringExtensions.Yellow("FINISHED ALL ASYNC CALLS")));
            callBack(totalCalls == totalSuccesses);
            waiters.Remove(this);
        }
    }
}
