// Stand-in for NGUI's UIEventTrigger: runs its onClick list when the object is clicked.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // NGUI sends OnClick by name to the clicked object; public so a test can click directly.
    public void OnClick()
    {
        EventDelegate.Execute(onClick);
    }
}
