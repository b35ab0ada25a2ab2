/*
 * MonoBehaviour whose only method, Start, does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ReplaceTextToTmProUtil : MonoBehaviour
{
    void Start()
    {
        
    }   
}
