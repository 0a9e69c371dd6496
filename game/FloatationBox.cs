/*
 * Keeps a count on each DominoData_GravityField of how many of these triggers hold it. Overlapping
 * boxes stack, so the count reaches zero only after the domino has left every box.
 */
using UnityEngine;

public class FloatationBox : MonoBehaviour
{
    void OnTriggerExit(Collider other)
    {
        DominoData_GravityField domino = other.GetComponent<DominoData_GravityField>();
        if (domino != null)
        {
            domino.insideNFlotationBoxes--;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        DominoData_GravityField domino = other.GetComponent<DominoData_GravityField>();
        if (domino != null)
        {
            domino.insideNFlotationBoxes++;
        }
    }

}
