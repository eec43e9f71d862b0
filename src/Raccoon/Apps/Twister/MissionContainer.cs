/*
 * Serializable data holders for Twister missions: a ScriptableObject asset with a list of actions
 * and a list of impressions, each entry just a locale message key from TwisterEvent. The nested
 * namespace repeats the outer one, so these types' full names contain the path twice.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Twister
{
    using System.Collections.Generic;

    namespace JalvaNor.Raccoon.Apps.Twister
    {
        public class MissionContainer : ScriptableObject
        {
            [SerializeField]
            private List<TwisterAction> actions;
            [SerializeField]
            private List<TwisterImpression> impressions;
        }

        [System.Serializable]
        public class TwisterEvent
        {
            public string messageKey;
        }
        [System.Serializable]
        public class TwisterAction : TwisterEvent { }
        [System.Serializable]
        public class TwisterImpression : TwisterEvent { }
    }
}
