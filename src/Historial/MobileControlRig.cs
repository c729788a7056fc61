using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    [ExecuteInEditMode]
    public class MobileControlRig : MonoBehaviour
    {
        // optionally, this behaviour can also make the file standalone input module enable itself
        // if there is no other file standalone input module in the scene

        private void OnEnable()
        {
            CheckEnableControlRig();
        }

        private void Start()
        {
            var esys = FindObjectOfType<EventSystem>();
            if (esys == null)
            {
                var eventSystem = new GameObject("EventSystem");
                eventSystem.AddComponent<EventSystem>();
                eventSystem.AddComponent<StandaloneInputModule>();
            }
        }

        private void CheckEnableControlRig()
        {
#if !MOBILE_INPUT
            EnableControlRig(false);
#else
            EnableControlRig(true);

#endif
        }


        private void EnableControlRig(bool enabled)
        {
            foreach (Transform t in transform)
            {
                t.gameObject.SetActive(enabled);
            }
        }
    }
}
