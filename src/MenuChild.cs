/*
 * A MenuNode that adds nothing to the base node behavior.
 */
using UnityEngine;

public class MenuChild : MenuNode 
{
}
