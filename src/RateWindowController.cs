using UnityEngine;
using TMPro;

public class RateWindowController : MonoBehaviour
{

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
