/*
 * Moves the object around a circle of the given radius in the world XY plane, centred on where it
 * was placed, advancing the angle by speed radians per second.
 */
using UnityEngine;

public class CircularMotion : MonoBehaviour {

    public float radius;
    public float speed;
    public float startAngle;

    Vector3 startPosition;
    Vector3 oldCirclePos;
    Vector3 newCirclePos;
    Vector3 translationVector;
    float angle;

    void Awake() {
        // startAngle is given in degrees.
        angle = startAngle * Mathf.Deg2Rad;
    }

    void Start() {
        oldCirclePos = CalculateOffset();
        // Moves the object from the centre onto the circle; for example, radius 2 and startAngle
        // 90 place it 2 units above its placed position.
        transform.Translate(oldCirclePos, Space.World);
    }
    


    void Update() {
        angle += Time.deltaTime * speed;
        
        newCirclePos = CalculateOffset();
        // Only the change in offset is applied, so the circle stays centred on the start position.
        translationVector = newCirclePos - oldCirclePos;

        transform.Translate(translationVector, Space.World);

        oldCirclePos = newCirclePos;
    }

    Vector3 CalculateOffset() {
        float x = radius * Mathf.Cos(angle);
        float y = radius * Mathf.Sin(angle);

        return new Vector3(x, y, 0);
    }
}
