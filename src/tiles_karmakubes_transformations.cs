/*
 * Makes a karma kube bob up and down around its starting local height until StopFloat is called,
 * with a random speed and starting direction for each object.
 */
using System;
using UnityEngine;

[Serializable]
public class tiles_karmakubes_transformations : MonoBehaviour
{
    private bool up = true;
    public float speed = 0.100f;
    float startY;

    private int random;
    private int variation;

    private bool stopFloat = false;

    public void Start()
    {
        startY = transform.localPosition.y;
        // Reseeding from the time since startup gives kubes started at different moments different
        // values. Range(25, 35) yields 25 to 34, so speed falls between 0.025 and 0.034.
        int seed = (int)(Mathf.Round(Time.realtimeSinceStartup * 10000));
        UnityEngine.Random.seed = seed;
        random = UnityEngine.Random.Range(25, 35);
        speed = random / 1000f;
        random = UnityEngine.Random.Range(25, 35);
        variation = (int)(random / 1000f);
        random = (int)Mathf.Round(UnityEngine.Random.Range(0, 100));
        if (random < 50)
            up = true;
        else
            up = false;
    }

    public void StopFloat()
    {
        stopFloat = true;
    }

    public void Update()
    {
        if (transform && !stopFloat)
        {
            if (up)
            {
                transform.Translate(0, speed * Time.deltaTime, 0, transform.parent);
                // The same speed doubles as the amplitude: the kube reverses once it passes startY
                // plus or minus speed.
                if (transform.localPosition.y > startY + speed)
                    up = false;
            }
            else
            {
                transform.Translate(0, speed * -1 * Time.deltaTime, 0, transform.parent);
                if (transform.localPosition.y < startY - speed)
                    up = true;
            }

        }
    }
}
