/*
 * Holds the serializable set of prefab and particle object references that the outro cutscene
 * uses; each stays null until assigned, for example in the Unity inspector.
 */
using System;
using UnityEngine;

// Structure to handle all cutscene properties

[Serializable]
public class Outro
{
    public GameObject buddhaPrefab = null;
    public GameObject soldiersPrefab = null;
    public GameObject outroCubePrefab = null;
    public GameObject buddhaParticleAppearance = null;
    public GameObject buddhaParticleBackground = null;
    public GameObject buddhaParticleCelebration = null;
    public GameObject buddhaIndicatorExplosion = null;
}
