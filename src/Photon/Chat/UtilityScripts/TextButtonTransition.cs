/*
 * Swaps the color of the attached Text between a normal and a hover color as the pointer enters
 * and leaves it. Awake caches the Text, and enabling or disabling the component resets the color
 * to normal. Hover changes apply only when no Selectable is linked or the linked one is
 * interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Photon.Chat.UtilityScripts
{
    /// <summary>
    /// Simple way to change the color of text on UI button hover
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextButtonTransition :
        MonoBehaviour,
        IPointerEnterHandler,
        IPointerExitHandler
    {
        private Text _text;
        public Selectable Selectable;
        public Color NormalColor = Color.white;
        public Color HoverColor = Color.black;

        // Use this for initialization
        public void Awake()
        {
            _text = GetComponent<Text>();
        }

        public void OnEnable()
        {
            _text.color = NormalColor;
        }

        public void OnDisable()
        {
            _text.color = NormalColor;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // A non-interactable Selectable freezes the color, so a button disabled while hovered
            // keeps the color it had.
            if (Selectable == null || Selectable.IsInteractable())
            {
                _text.color = HoverColor;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (Selectable == null || Selectable.IsInteractable())
            {
                _text.color = NormalColor;
            }
        }
    }
}
