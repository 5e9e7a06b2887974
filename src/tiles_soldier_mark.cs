/*
 * Fades a mark's material to transparent at fadeSpeed alpha per second, then destroys both; from
 * alpha 1 at speed 4 that takes a quarter second.
 */
using System;
using UnityEngine;

[Serializable]
public class tiles_soldier_mark : MonoBehaviour
{
    public float fadeSpeed = 4;
    Material mat;

    public void Awake()
    {
        mat = renderer.material;
    }

    public void Update()
    {
        float newAlpha = mat.color.a - fadeSpeed * Time.deltaTime;

        Color color = mat.color;
        color.a = newAlpha;
        mat.color = color;

        if (mat.color.a <= 0)
        {
            // renderer.material hands back a copy for this renderer, so that copy is destroyed
            // along with the object.
            Destroy(mat);
            Destroy(gameObject);
        }
    }
}
