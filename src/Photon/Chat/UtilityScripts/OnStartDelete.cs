/*
 * Destroys its own GameObject on the first frame it runs Start.
 */
using UnityEngine;

namespace Photon.Chat.UtilityScripts
{
    public class OnStartDelete : MonoBehaviour
    {
        void Start()
        {
            Destroy(this.gameObject);
        }
    }
}
