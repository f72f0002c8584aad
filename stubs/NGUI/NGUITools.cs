// Stand-in for NGUI's NGUITools: only the helper the game calls.
using UnityEngine;

public static class NGUITools
{
    public static void SetActiveSelf(GameObject go, bool state)
    {
        go.SetActive(state);
    }
}
