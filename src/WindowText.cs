/*
 * A window that shows a given message in a given colour.
 */
using UnityEngine;
using TMPro;

public class WindowText : Window
{
    [SerializeField]
    private TextMeshProUGUI textMesh;

    public void Show(string _text, Color _color)
    {
        Show();
        textMesh.color = _color;
        textMesh.text = _text;
    }
}
