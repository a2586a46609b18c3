/*
 * A component with no members of its own beyond what MonoBehaviour provides.
 */
using UnityEngine.UI;
using UnityEngine;

public class ComboInfoGUI : MonoBehaviour 
{
}
