/*
 * An asset that holds story entries and fork destinations, with random pickers over them.
 * RandomForkData draws two different fork entries for the left and right branches. RandomStoryData
 * picks any story, and GetStory picks one among the stories with a given profession key.
 * ForkDirections copies the keys of the two picked entries, so callers receive plain strings.
 */
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class StoryDataContainer : ScriptableObject
    {
        [SerializeField]
        private List<StoryData> StoryDatas = new List<StoryData>();
        
        [SerializeField]
        private List<ForkDirection> ForkDatas = new List<ForkDirection>();

        public ForkDirections RandomForkData
        {
            get
            {
                ForkDirection left = ForkDatas[UnityEngine.Random.Range(0, ForkDatas.Count)];
                ForkDirection right = null;
                do
                {
                    right = ForkDatas[UnityEngine.Random.Range(0, ForkDatas.Count)];
                } while (right == left);

                return new ForkDirections(left, right);
            }
        }

        public StoryData RandomStoryData { get { return StoryDatas[UnityEngine.Random.Range(0, StoryDatas.Count)]; } }

        public StoryData GetStory(string professionKey)
        {
            var matches = StoryDatas.FindAll(data => data.ProfessionKey == professionKey);
            // If no story has the key, matches is empty, Range(0, 0) returns 0, and indexing the
            // empty list throws.
            return matches[UnityEngine.Random.Range(0, matches.Count)];
        }

        [ContextMenu("derp")]
        private void GenerateForkData()
        {
            // Replaces the whole list with ten placeholder entries whose keys end in 0 through 9,
            // discarding any existing fork data.
            ForkDatas = new List<ForkDirection>();
            for(int i = 0; i < 10; i++)
            {
                var data = new ForkDirection();
                data.LocationKey = "gLocation" + i;
                data.ProfessionKey = "gProfession" + i;
                ForkDatas.Add(data);
            }
        }
    }

    [Serializable]
    public class StoryData
    {
        public string StoryKey;
        public int GainedPoints;
        public int ProfessionNumber;
        public string ProfessionKey;
        public Sprite ProfessionImage;
    }

    [Serializable]
    public class ForkDirection
    {
        public string LocationKey;
        public string ProfessionKey;
    }

    public class ForkDirections
    {
        public string LeftLocationKey;
        public string RightLocationKey;
        public string LeftProfessionKey;
        public string RightProfessionKey;

        public ForkDirections(ForkDirection leftDir, ForkDirection rightDir)
        {
            LeftLocationKey = leftDir.LocationKey;
            LeftProfessionKey = leftDir.ProfessionKey;
            RightLocationKey = rightDir.LocationKey;
            RightProfessionKey = rightDir.ProfessionKey;

        }
    }
}
