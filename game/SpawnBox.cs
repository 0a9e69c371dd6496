/*
 * Tracks whether this trigger overlaps anything. Stay reasserts false every step, so one object
 * leaving while another remains is corrected on the next step.
 */
using UnityEngine;

public class SpawnBox : MonoBehaviour
{
    public bool spawnPointClear;

    void Start()
    {
        this.spawnPointClear = true;
    }

    void OnTriggerEnter(Collider other)
    {
        spawnPointClear = false;
    }

    void OnTriggerStay(Collider other)
    {
        spawnPointClear = false;
    }
    
    void OnTriggerExit(Collider other)
    {
        spawnPointClear = true;
    }

}
