/*
 * Contract for a car track that exposes its end point as a Transform.
 */
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    using UnityEngine;

    public interface ICarTrack
    {
        #region Methods

        Transform GetEndPoint();

        #endregion
    }
}
