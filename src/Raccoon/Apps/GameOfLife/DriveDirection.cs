/*
 * Lists the three directions a drive can take: straight, left or right.
 */
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    using UnityEngine;

    public enum DriveDirection
    {
        Straight, 
        Left, 
        Right
    }
}
