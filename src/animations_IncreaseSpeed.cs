using UnityEngine;

[System.Serializable]
public class animations_IncreaseSpeed : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Sets every clip on this object's Animation to play at 1.5 times normal speed.
        foreach (AnimationState myAnimation in animation)
        {
            myAnimation.speed = 1.5f;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
