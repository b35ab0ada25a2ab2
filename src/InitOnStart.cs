/*
 * Calls RefillCells on the required LoopScrollRect of the same GameObject once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LoopScrollRect))]
[DisallowMultipleComponent]
public class InitOnStart : MonoBehaviour
{
    void Start()
    {
        GetComponent<LoopScrollRect>().RefillCells();
    }
}
