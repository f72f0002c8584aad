// Stand-in for NGUI's UICenterOnChild: records which child is centered and reports it; nothing scrolls.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    // The object last centered through CenterOn.
    public GameObject centeredObject { get; private set; }

    public void CenterOn(Transform target)
    {
        if (target == null)
        {
            return;
        }
        centeredObject = target.gameObject;
        if (onCenter != null)
        {
            onCenter(centeredObject);
        }
    }
}
