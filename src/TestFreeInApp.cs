/*
 * Holds three public integer counters; it has no behaviour.
 */
using UnityEngine;

public class TestFreeInApp : MonoBehaviour
{
    public int counter1;
    public int counter2;
    public int counter3;
}
