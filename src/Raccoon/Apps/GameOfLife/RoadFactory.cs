/*
 * Decides what the next road piece is and sends its text to the game UI. AddRequest schedules a
 * profession story some number of NextRoad calls ahead. NextRoad counts every request down and
 * serves a due request as a straight piece with a story for that profession; otherwise it picks a
 * random straight piece or a fork.
 */
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    using System.Collections.Generic;
    using UnityEngine;

    public class RoadFactory : MonoBehaviour
    {
        public GameUIControl GameUI;
        public bool IsStraight = true;

        private List<Request> requestList = new List<Request>();

        protected void Start()
        {
            GameUI.SetStraightData(GameUI.Data.RandomStoryData);
        }

        public void AddRequest(string professionKey, int playercount)
        {
            // Only one request is kept per delay: a new request with the same count replaces the
            // old one. Example: a count of 3 is served on the third NextRoad call.
            var existing = this.requestList.Find(obj => obj.TurnsRemaining == playercount);
            if (existing != null)
            {
                requestList.Remove(existing);
            }
            requestList.Add(new Request { TurnsRemaining = playercount, Professionkey = professionKey });
        }

        public void NextRoad()
        {
            foreach(var request in requestList)
            {
                request.TurnsRemaining--;
            }

            // Only one due request is served per call; other due requests keep counting below zero
            // and are served on later calls.
            var startRequest = requestList.Find(obj => obj.TurnsRemaining <= 0);

            if (startRequest != null)
            {
                var startData = GameUI.Data.GetStory(startRequest.Professionkey);
                GameUI.SetStraightData(startData);
                IsStraight = true;
                requestList.Remove(startRequest);
            }
            else
            {
                // Random.value is above 0.3 about 70% of the time, so roughly seven pieces in ten
                // are straight.
                IsStraight = (UnityEngine.Random.value > 0.3) ? true : false;
                if (IsStraight)
                {
                    GameUI.SetStraightData(GameUI.Data.RandomStoryData);
                }
                else
                {
                    GameUI.SetForkData(GameUI.Data.RandomForkData);
                }
            }
        }

        private class Request
        {
            public int TurnsRemaining;
            public string Professionkey;
        }
    }
}
