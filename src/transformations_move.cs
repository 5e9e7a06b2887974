/*
 * Moves the object along its local x and z each frame from the horizontal and vertical input axes,
 * scaled by speed per second.
 */
using System;
using UnityEngine;

[Serializable]
public class transformations_move : MonoBehaviour
{
    public float speed = 0.100f;

    public void Update()
    {
        var x = Input.GetAxis("Horizontal") * Time.deltaTime * speed;
        var z = Input.GetAxis("Vertical") * Time.deltaTime * speed;
        gameObject.transform.Translate(x, 0, z);
    }
}
