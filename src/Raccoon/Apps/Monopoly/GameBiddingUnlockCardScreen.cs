/*
 * A MonoBehaviour with no members.
 */
using JalvaNor.Raccoon.Apps.Monopoly;
using UnityEngine;
using JalvaNor.Platypus.Navigation;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class GameBiddingUnlockCardScreen : MonoBehaviour
    {

    }
}
