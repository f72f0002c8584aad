// Stand-in for NGUI's UIWidget: keeps the widget's alpha; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    // Opacity from 0 (invisible) to 1 (opaque).
    public float alpha = 1f;
}
