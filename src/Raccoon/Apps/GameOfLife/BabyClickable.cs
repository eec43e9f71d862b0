/*
 * Clicking adds one character of the set gender to the car; disabling the collider then blocks
 * repeat clicks.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class BabyClickable : MonoBehaviour
    {
        public bool Male = true;

        protected void OnMouseUpAsButton()
        {
            FindObjectOfType<GameManager>().AddCharacterToCar(Male);
            GetComponent<Collider2D>().enabled = false;
        }
    }
}
