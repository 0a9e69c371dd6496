/*
 * Start turns each direct child into a spark with its own disabled laser and a trigger sphere, all
 * shown in the inactive colour. ActivateByDistance, called from outside with a gravity-field
 * domino, lights each listed spark within range and aims its laser, and resets listed sparks out
 * of range. activeSparks and lasers share indices, so a spark's laser is found at its own
 * position.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spark points, taken from the direct children, that light up and draw a laser when a
/// gravity-field domino comes within range.
/// </summary>
public class Sparks : MonoBehaviour
{
    public GameObject sparksEffect;
    public GameObject laserBeam;
    public Color inactiveColor = Color.red;
    public Color activeColor = new Color(0f, 0.75f, 1f);
    /// <summary>
    /// Default range for the one-argument overload; it is compared squared against the full 3D
    /// distance, height included.
    /// </summary>
    public float distanceRadius = 6f;

    [HideInInspector]
    public List<GameObject> activeSparks = new List<GameObject>();
    [HideInInspector]
    public List<LineRenderer> lasers = new List<LineRenderer>();

    void Start()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            // Each child needs a ParticleSystem, because ActivateSpark sets its startColor.
            GameObject newSpark = this.transform.GetChild(i).gameObject;
            activeSparks.Add(newSpark);

            // One laser per spark, kept at the same index as activeSparks.
            GameObject newLaser = Instantiate(this.laserBeam) as GameObject;
            newLaser.GetComponent<LineRenderer>().enabled = false;
			this.lasers.Add(newLaser.GetComponent<LineRenderer>());

            // A trigger collider is added to each spark; deactivation disables it.
            SphereCollider collider = this.transform.GetChild(i).gameObject.AddComponent<SphereCollider>();
            collider.isTrigger = true;
            collider.radius = 1f;
            
            // Starts in the inactive colour with its collider off until a domino comes within
            // range.
            DeactivateSpark(newSpark);
        }
    }
    
    private void ActivateSpark(GameObject spark, bool activate = true)
    {
        if (activate)
        {
            spark.GetComponent<ParticleSystem>().startColor = activeColor;
            spark.GetComponent<Collider>().enabled = true;
        }
        else
        {
            spark.GetComponent<ParticleSystem>().startColor = inactiveColor;
            spark.GetComponent<Collider>().enabled = false;
        }
    }

    private void DeactivateSpark(GameObject spark)
    {
        this.ActivateSpark(spark, false);
    }

    public void ActivateByDistance(GameObject domino)
    {
        ActivateByDistance(domino, distanceRadius);
    }
    
    /// <summary>
    /// Each call reads the domino's DominoData_GravityField once per spark, so the domino must
    /// carry that component.
    /// </summary>
    public void ActivateByDistance(GameObject domino, float distance)
    {
        for (int i = 0; i < activeSparks.Count; i++)
        {
            // Only sparks listed as available for this domino are considered.
            if (!domino.GetComponent<DominoData_GravityField>().availableSparks.Contains(activeSparks[i]))
            {
                continue;
            }
            if (activeSparks[i] != null)
            {
                // Example with the default range 6: a domino 4 units away horizontally and 3
                // vertically gives 25, which is at most 36, so the spark lights.
                if ((domino.transform.position - this.activeSparks[i].transform.position).sqrMagnitude <= distance * distance)
                {
                    this.ActivateSpark(this.activeSparks[i], true);
                    if (this.lasers[i] != null)
                    {
                        lasers[i].enabled = true;
                        Vector3 laserStart = domino.transform.position;
                        laserStart.y = 1.5f;
                        Vector3 laserEnd = activeSparks[i].transform.position - domino.transform.position;
                        // The laser runs from the domino at height 1.5 to 1.5 units past the
                        // spark.
                        laserEnd.y = 0f;
                        // Example: a spark 4 units east of the domino puts the end 1.5 units
                        // further east, at height 1.5.
                        laserEnd = laserEnd.normalized * 1.5f;
                        laserEnd += activeSparks[i].transform.position;
                        laserEnd.y = 1.5f;
                        lasers[i].SetPosition(0, laserStart);
                        lasers[i].SetPosition(1, laserEnd);
                    }
                }
                else
                {
                    // Listed sparks out of range are reset on every call, so only the domino's
                    // latest position decides which are lit.
                    this.DeactivateSpark(this.activeSparks[i]);
                    if (this.lasers[i] != null)
                    {
                        lasers[i].enabled = false;
                    }
                }
            }
        }
    }
}
