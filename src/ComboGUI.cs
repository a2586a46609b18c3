/*
 * Abstract base for the display a combo object shows when it fires.
 */
using UnityEngine;

public abstract class ComboGUI : MonoBehaviour 
{
    public abstract void ShowComboInfo(ComboObject combo);
}
