/*
 * Issues increasing uint ids starting at 1000, shared across the process.
 */
using UnityEngine;

public class GenerateID
{
    public GenerateID()
    {
    
    }
    private static uint id = 1000;

    /// <summary>
    /// Each read returns the current value and then advances it, so reads yield 1000, 1001, and so
    /// on.
    /// </summary>
    public static uint ID { get { return id++; } }
}
