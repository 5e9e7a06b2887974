using System;
using UnityEngine;

[Serializable]
public class transformations_move : MonoBehaviour
{
    public float speed = 0.100f;

    public void Update()
    {
        // This first translate uses the raw axis values and is not scaled by frame time, so it
        // moves the object by far more than the speed-scaled step below.
        gameObject.transform.Translate(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        var x = Input.GetAxis("Horizontal") * Time.deltaTime * speed;
        var z = Input.GetAxis("Vertical") * Time.deltaTime * speed;
        gameObject.transform.Translate(x, 0, z);
    }
}
