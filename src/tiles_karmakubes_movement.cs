/*
 * Flies a picked-up karma kube from the grid to its karma score slot and then credits the score.
 * MoveToEnd starts a state machine that Update advances once per frame. In toScoreboard the
 * MoveToPoint coroutine starts and holds the state at moving until the kube arrives. Then
 * turnOffParticles stops the trail, and finished adds karma and schedules the object's
 * destruction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tiles_karmakubes_movement : MonoBehaviour
{
    Vector3 midCubePosition;
    Vector3 outOfCubePosition;
    Vector3 endPosition;
    bool moving = false;
    bool movementParticles = false;
    public float speed;

    karma_score karmaScoreScript = null;
    /// <summary>
    /// Only toScoreboard, turnOffParticles and finished do work in Update; notBegun and moving
    /// leave the kube alone.
    /// </summary>
    MoveStates state = MoveStates.notBegun;

    public void Start()
    {
        GameObject gobj = GameObject.Find("KarmaScore");
        karmaScoreScript = (karma_score)gobj.GetComponent(typeof(karma_score));
    }

    public void Init(Vector3 midCube, Vector3 outOfCube)
    {
        midCubePosition = midCube;
        outOfCubePosition = outOfCube;
    }

    public void Update()
    {
        if (transform && gameObject)
        {
            switch (state)
            {
                case MoveStates.notBegun:
                    break;

                case MoveStates.toScoreboard:
                    DoToScoreboard();
                    break;

                case MoveStates.turnOffParticles:
                    DoTurnOffParticles();
                    break;

                case MoveStates.finished:
                    DoFinished();
                    break;
            }
        }
    }

    public void DoFinished()
    {
        karmaScoreScript.AddKarma();

        // Returning to notBegun makes AddKarma run once, while the object lingers three more
        // seconds before Destroy removes it.
        state = MoveStates.notBegun;
        Destroy(gameObject, 3);
    }

    public void DoTurnOffParticles()
    {
        if (gameObject)
        {
            Component ownTransform = gameObject.GetComponentInChildren(typeof(Transform));
            if (ownTransform)
            {
                foreach (Transform child in (IEnumerable)ownTransform)
                {
                    if (child.name == "particles_movement")
                    {
                        child.particleEmitter.emit = false;
                    }
                }
            }
        }
        state = MoveStates.finished;
    }

    public void MoveToEnd(Vector3 point)
    {
        if (transform)
        {
            // Detaching from the parent lets the flight run in world space, so later movement of
            // the former parent no longer carries the kube along.
            transform.parent = null;
            endPosition = point;
            TurnOnParticles();
            state = MoveStates.toScoreboard;
        }
    }

    private void TurnOnParticles()
    {
        var ownTransform = gameObject.GetComponentInChildren(typeof(Transform));
        foreach (Transform child in (IEnumerable)ownTransform)
        {
            if (child.name == "particles_movement")
            {
                child.particleEmitter.emit = true;
            }
        }
    }


    /// <summary>
    /// MoveToPoint sets the state to moving before its first yield, so the next Update does not
    /// start a second coroutine.
    /// </summary>
    public void DoToScoreboard()
    {
        StartCoroutine(MoveToPoint(endPosition, MoveStates.turnOffParticles));
    }



    IEnumerator MoveToPoint(Vector3 targetPos, MoveStates nextState)
    {
        state = MoveStates.moving;

        var start = transform.position;

        float dist = Vector3.Distance(targetPos, transform.position);

        float factor = 0;
        while (factor < 1)
        {
            if (transform)
            {
                transform.position = Vector3.Slerp(start, targetPos, factor);
                yield return null;
            }
            // factor grows by speed over distance per second; with speed 2 and a 4 unit flight it
            // gains 0.5 per second, so the trip lasts about two seconds. Slerp also interpolates
            // the vector lengths, so the path bends instead of running straight.
            factor += speed * Time.deltaTime / dist;
        }
        state = nextState;
        yield return null;
    }


}
