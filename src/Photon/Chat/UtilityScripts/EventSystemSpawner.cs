using UnityEngine;

namespace Photon.Chat.UtilityScripts
{
    using UnityEngine.EventSystems;

    /// <summary>
    /// Creates an EventSystem at start if the scene has none
    /// </summary>
    public class EventSystemSpawner : MonoBehaviour
    {
        private void Start()
        {
            // UI input needs an EventSystem. One is added only when the scene has none, so it is
            // never duplicated.
            if (FindObjectOfType<EventSystem>() == null)
            {
                GameObject eventSystem = new GameObject("EventSystem");
                eventSystem.AddComponent<EventSystem>();
                eventSystem.AddComponent<StandaloneInputModule>();
            }
        }
    }
}
