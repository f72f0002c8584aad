/*
 * A GameMenu subclass that adds no members; it acts as a distinct type.
 */
using UnityEngine;
using RENLEZA.UI;

namespace RENLEZA.UI.Nodes
{
    public class MultiplayerMenu : GameMenu
    {
    }
}
