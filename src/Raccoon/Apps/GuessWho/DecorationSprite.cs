/*
 * Editor-created asset pairing a decoration type with normal and glow sprites and a spawn count;
 * GetSprite picks one.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    [CreateAssetMenu(fileName = "DecorationSprite", menuName = "Pelriro/GuessWho/Decoration Sprite")]
    [System.Serializable]
    public class DecorationSprite : ScriptableObject
    {
        /// <summary>
        /// FormerlySerializedAs lets data saved under the old field name type load into Type.
        /// </summary>
        [FormerlySerializedAs("type")] public DecorationType Type;
        public Sprite Normal;
        public Sprite Glow;
        public int SpawnCount = 1;

        public Sprite GetSprite(bool glow = false)
        {
            return glow ? Glow : Normal;
        }
    }
    
    
}
