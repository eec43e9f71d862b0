using UnityEngine;
using JalvaNor.Platypus.Navigation;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    /// <summary>
    /// Rules screen.
    /// </summary>
    public class RulesScreen : MonoBehaviour
    {
    }
}
