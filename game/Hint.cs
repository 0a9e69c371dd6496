/*
 * Tags a scene object with a HintType set in the Inspector.
 */
using UnityEngine;

public class Hint : MonoBehaviour
{
    public HintType hintType;
}
