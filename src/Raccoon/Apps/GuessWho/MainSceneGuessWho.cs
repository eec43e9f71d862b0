/*
 * Declares a MonoBehaviour with no fields, methods or behaviour of its own.
 */
using UnityEngine;
using JalvaNor.Platypus.Navigation;
using UnityEngine.EventSystems;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
    public class MainSceneGuessWho : MonoBehaviour
    {
    }
}
