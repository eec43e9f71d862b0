/*
 * Acts as a UI button for choosing a player color. A click reports the serialized color through
 * OnClicked. UpdateState disables the button when AppManagerGOL already has that color.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    public class ColorSelector : MonoBehaviour
    {
        [SerializeField] private Button colorButton;
        [SerializeField] private Image colorImage;
        [SerializeField] private GameObject SelectedImage;
        [SerializeField] private GameObject DeselectedImage;
        [SerializeField] private PlayerColor buttonColor;

        public bool Selected = false;
        public Color SelectionColor;
        public Color DeselectedColor;

        public Action<PlayerColor> OnClicked;

        public PlayerColor ButtonColor => buttonColor;

        private bool isInteractable = true;

        protected void OnEnable()
        {
            // The listener is paired with its removal in OnDisable, so each enable cycle keeps
            // exactly one listener.
            colorButton.onClick.AddListener(Clicked);
        }

        protected void OnDisable()
        {
            colorButton.onClick.RemoveListener(Clicked);
        }

        public void UpdateState()
        {
            SetInteractable(!AppManagerGOL.Instance.PlayerColorExists(buttonColor));
        }

        public void SetInteractable(bool interactable)
        {
            isInteractable = interactable;
            colorButton.interactable = isInteractable;

            // Markers appear only while the button is non-interactable, and Selected picks which
            // one. When interactable, both are hidden.
            SelectedImage.SetActive(Selected && !interactable);
            DeselectedImage.SetActive(!Selected && !interactable);
        }
        
        private void Clicked()
        {
            // With no subscribers, the click does nothing.
            OnClicked?.Invoke(buttonColor);
        }
    }
}
