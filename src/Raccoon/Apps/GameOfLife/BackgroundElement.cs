/*
 * Randomizes one background tile when it starts: at most one of the specific items is shown, and
 * each group of sprite renderers gets sprites drawn from the matching list in a shared data asset.
 * The asset comes from the scene's GameManager and is cached by the Data property, so the lookup
 * happens once per tile. Within a group, picks avoid repeats whenever the list has at least as
 * many sprites as the group has renderers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class BackgroundDataContainer : ScriptableObject
    {
        public Sprite[] waterSprites;
        public Sprite[] bushSprites;
        public Sprite[] edgeSprites;
        public Sprite[] randomLandSprites;
        public Sprite[] smallLandSprites;
        public Sprite[] skySprites;
    }

    public class BackgroundElement : MonoBehaviour
    {
        private BackgroundDataContainer data;

        [SerializeField] private GameObject[] SpecificItems;

        [SerializeField] private SpriteRenderer[] WaterItems;
        [SerializeField] private SpriteRenderer[] LandItems;
        [SerializeField] private SpriteRenderer[] SmallLandItems;
        [SerializeField] private SpriteRenderer[] EdgeItems;
        [SerializeField] private SpriteRenderer[] Bushes;
        [SerializeField] private SpriteRenderer[] SkyItems;

        private BackgroundDataContainer Data
        {
            get
            {
                if (data == null)
                {
                    data = FindObjectOfType<GameManager>().BackgroundData;
                }

                return data;
            }
        }

        protected void Start()
        {
            Randomize();
        }

        [ContextMenu("Randomize BG")]
        public void Randomize()
        {
            if (Data == null)
            {
                Debug.Log("No data found!");
                return;
            }

            // -1 matches no index, so about half the time every specific item is hidden; otherwise
            // exactly one item, chosen uniformly, is shown.
            int toShowIndex = -1;
            if (Random.value > 0.5f)
            { toShowIndex = Random.Range(0, SpecificItems.Length); }

            for (int i = 0; i < SpecificItems.Length; i++)
            { SpecificItems[i].SetActive(i == toShowIndex); }

            RandomizeCollection(WaterItems, Data.waterSprites);
            RandomizeCollection(LandItems, Data.randomLandSprites);
            RandomizeCollection(Bushes, Data.bushSprites);
            RandomizeCollection(EdgeItems, Data.edgeSprites);
            RandomizeCollection(SmallLandItems, Data.smallLandSprites);
            RandomizeCollection(SkyItems, Data.skySprites);
        }

        private void RandomizeCollection(SpriteRenderer[] renderCollection, Sprite[] spriteCollection)
        {
            Sprite[] sprites = GetSprites(spriteCollection, renderCollection.Length);
            for(int i = 0; i < renderCollection.Length; i++)
            {
                renderCollection[i].sprite = sprites[i];
            }
        }

        /// <summary>
        /// Picks count sprites at random. With enough entries it redraws until it gets an unseen
        /// one, so 5 sprites for 3 renderers gives 3 different sprites. With 2 sprites for 3
        /// renderers, repeats are allowed because no repeat-free choice exists.
        /// </summary>
        private Sprite[] GetSprites(Sprite[] collection, int count)
        {
            bool noOverlap = collection.Length >= count;

            List<Sprite> chosen = new List<Sprite>(count);

            for(int c = 0; c < count; c++)
            {
                Sprite s = collection[Random.Range(0, collection.Length)];
                if(noOverlap)
                {
                    while (chosen.Contains(s))
                    {
                        s = collection[Random.Range(0, collection.Length)];
                    }
                }

                chosen.Add(s);
            }

            return chosen.ToArray();
        }
    }
}
