/*
 * A card type that adds nothing to PlayCard's behaviour.
 */
using Jalvanor.Thylacine.Commons.Managers;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly {
    public class ChanceCard : PlayCard {
    }
}
