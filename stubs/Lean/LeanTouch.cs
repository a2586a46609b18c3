// Stand-in for the Lean Touch package's LeanTouch component (plain: the game only switches it on and off).
using UnityEngine;

namespace Lean
{
    public class LeanTouch : MonoBehaviour
    {
    }
}
