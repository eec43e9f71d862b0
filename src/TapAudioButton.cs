/*
 * On tap, plays the tap sound of _game, or of _overrideAudioGame when _overrideAudio is set;
 * subclasses also use _game to pick scenes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TapAudioButton : MonoBehaviour, IPointerClickHandler
{
    [Header("Use tap audio/load scene from:")]
    [SerializeField] protected PelriroGames _game;
    [SerializeField] protected bool _overrideAudio;
    [SerializeField] protected PelriroGames _overrideAudioGame;
    public void OnPointerClick(PointerEventData eventData)
    {
        PelriroNavigation.PlayTapAudio(!_overrideAudio ? _game : _overrideAudioGame);
    }
}
