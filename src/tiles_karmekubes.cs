/*
 * Handles karma kubes on the cube puzzle: picking one up from the top layer, playing explosion
 * effects, counting pickups and finishing the level. PickUp finds a kube on the tapped tile,
 * explodes it with sound and stops its floating. It then hands the kube to its movement component
 * along with the score slot position from karma_score. When the count reaches the target, the
 * remaining kubes burst and camera_Clicker is told to activate the portal. Several calls go
 * through UnityRuntimeServices.Invoke, which looks methods up by name at run time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tiles_karmekubes : MonoBehaviour
{
    Transform cubeRoot;
    public string cubeName = "Cube";

    public GameObject karmeKubeExplosionPrefab;
    public int karmaKubesToWinThisLevel = 5;

    /// <summary>
    /// Grid layers from the transformations_rotate component; the array's length sets the height of
    /// the top layer in PickUp.
    /// </summary>
    UnityScript.Lang.Array topGrid;

    int karmaKubeAmount = 0;

    /// <summary>
    /// Lets DoBigBangExplosion play its explosion sound only once, so clearing many kubes at once
    /// gives a single sound; Start resets it.
    /// </summary>
    bool fullExplosionPlayOnce = true;

    public void Start()
    {
        cubeRoot = GameObject.Find(cubeName).transform;
        System.Object script = gameObject.GetComponent(typeof(transformations_rotate));
        topGrid = (UnityScript.Lang.Array)(UnityScript.Lang.UnityRuntimeServices.Invoke(script, "GetTopGrid", new object[] {}, typeof(UnityEngine.MonoBehaviour)));

        fullExplosionPlayOnce = true;
    }

    public void DoCheat()
    {
        // Makes the very next pickup win: with 2 collected and a target of 5, the target becomes
        // 3.
        if (karmaKubesToWinThisLevel != karmaKubeAmount)
            karmaKubesToWinThisLevel = karmaKubeAmount + 1;
    }

    public int GetAmountOfKarmaToWinLevel()
    {
        return karmaKubesToWinThisLevel;
    }

    public void DestroyAllKarmaKubes()
    {
        // GetComponentInChildren returns cubeRoot's own transform, and enumerating a Transform
        // yields its direct children, so this walks the rows and then the tiles in each row.
        foreach (Transform row in (IEnumerable)cubeRoot.GetComponentInChildren(typeof(Transform)))
        {
            foreach (Transform tile in (IEnumerable)row)
            {
                if (tile.name == "tile_Karmakube")
                {
                    DoBigBangExplosion(tile);
                    Destroy(tile.gameObject);
                }
            }
        }
    }

    public void DoBigBangExplosion(Transform karmaKube)
    {
        GameObject karmaBang = (GameObject)Instantiate(karmeKubeExplosionPrefab, karmaKube.position, Quaternion.identity);
        foreach (Transform particles in (IEnumerable)karmaBang.GetComponentInChildren(typeof(Transform)))
        {
            if (particles.particleEmitter)
            {
                var pickupSound = karmaBang.GetComponentInChildren(typeof(audio_KarmaCube_Pickup));
                if (fullExplosionPlayOnce)
                {
                    UnityScript.Lang.UnityRuntimeServices.Invoke(pickupSound, "DoExplosion", new object[] {}, typeof(UnityEngine.MonoBehaviour));
                    fullExplosionPlayOnce = false;
                }
                // Turning off continuous emission and calling Emit once gives a single burst; the
                // instance is removed after six seconds.
                particles.particleEmitter.emit = false;
                particles.particleEmitter.Emit();
            }
        }
        Destroy(karmaBang.gameObject, 6);
    }

    public void DoExplosion(Transform karmaKube, bool soundEnabled)
    {
        GameObject karmaBang = (GameObject)Instantiate(karmeKubeExplosionPrefab, karmaKube.position, Quaternion.identity);
        foreach (Transform particles in (IEnumerable)karmaBang.GetComponentInChildren(typeof(Transform)))
        {
            if (particles.particleEmitter)
            {
                // Differs from the other explosion methods only in the sound call, StartSound
                // here, which is invoked once for each child that has an emitter.
                var pickupSound = karmaBang.GetComponentInChildren(typeof(audio_KarmaCube_Pickup));
                if (soundEnabled)
                    UnityScript.Lang.UnityRuntimeServices.Invoke(pickupSound, "StartSound", new object[] {}, typeof(UnityEngine.MonoBehaviour));
                particles.particleEmitter.emit = false;
                particles.particleEmitter.Emit();
            }
        }
        Destroy(karmaBang.gameObject, 6);
    }

    public void DoExplosionInKarmaScore(Transform karmaKube, bool soundEnabled)
    {
        GameObject karmaBang = (GameObject)Instantiate(karmeKubeExplosionPrefab, karmaKube.position, Quaternion.identity);
        foreach (Transform particles in (IEnumerable)karmaBang.GetComponentInChildren(typeof(Transform)))
        {
            if (particles.particleEmitter)
            {
                var pickupSound = karmaBang.GetComponentInChildren(typeof(audio_KarmaCube_Pickup));
                if (soundEnabled)
                    UnityScript.Lang.UnityRuntimeServices.Invoke(pickupSound, "InPlace", new object[] {}, typeof(UnityEngine.MonoBehaviour));
                particles.particleEmitter.emit = false;
                particles.particleEmitter.Emit();
            }
        }
        Destroy(karmaBang.gameObject, 6);
    }

    public bool PickUp(Transform targetTile)
    {
        Transform karmaKubeTransform = null;
        // Only direct children of the tile are checked, and a later matching kube replaces an
        // earlier one.
        foreach (Transform child in (IEnumerable)targetTile.GetComponentInChildren(typeof(Transform)))
        {
            if (child.parent && child.parent.name == targetTile.name && child.name == "tile_Karmakube")
            {
                tiles_cubeDefinitions cubeDefinitions = (tiles_cubeDefinitions)cubeRoot.gameObject.GetComponent(typeof(tiles_cubeDefinitions));
                // Heights are compared at one decimal. With four grid layers and a tileOffset of
                // 0.5, the top is 3.5, so a kube at y 3.49 still matches because both sides round
                // to 35.
                if (Mathf.Round(child.position.y * 10) == Mathf.Round((topGrid.length - 1 + cubeDefinitions.tileOffset) * 10))
                {
                    karmaKubeTransform = child;
                }
            }
        }
        if (karmaKubeTransform)
        {
            karmaKubeAmount = karmaKubeAmount + 1;
            this.DoExplosion(karmaKubeTransform, true);
            karmaKubeTransform.eulerAngles = new Vector3(40f, 310f, 0.700f);

            // GetComponentsInChildren includes the kube itself and all its descendants, so every
            // floating part stops before the kube flies off.
            foreach (Transform part in karmaKubeTransform.gameObject.GetComponentsInChildren(typeof(Transform)))
            {
                tiles_karmakubes_transformations floating = (tiles_karmakubes_transformations)part.gameObject.GetComponentInChildren(typeof(tiles_karmakubes_transformations));
                if (floating)
                    floating.StopFloat();
            }
            GameObject karmaScore = GameObject.Find("KarmaScore");
            System.Object karmaScoreScript = karmaScore.GetComponent(typeof(karma_score));
            // The slot index is zero based, so the first kube collected goes to slot 0; the kube
            // is then sent 0.2 below that slot.
            GameObject endPosition = (GameObject)(UnityScript.Lang.UnityRuntimeServices.Invoke(karmaScoreScript, "GetKarma", new object[] {karmaKubeAmount - 1}, typeof(UnityEngine.MonoBehaviour)));
            Vector3 endPos = endPosition.transform.position;
            System.Object tilesKarmaKubesMovementScript = karmaKubeTransform.gameObject.GetComponent(typeof(tiles_karmakubes_movement));
            UnityScript.Lang.UnityRuntimeServices.Invoke(tilesKarmaKubesMovementScript, "MoveToEnd", new object[] {
            new Vector3(endPos.x, endPos.y - 0.2f, endPos.z)}, typeof(UnityEngine.MonoBehaviour));
            if (karmaKubeAmount == karmaKubesToWinThisLevel)
            {
                // MoveToEnd has just unparented the collected kube, so this pass only reaches
                // kubes still inside the cube.
                DestroyAllKarmaKubes();
                WinLevel();
            }
            return true;
        }
        else
            return false;
    }

    private void WinLevel()
    {
        var cameraClickerScript = gameObject.GetComponent(typeof(camera_Clicker));
        UnityScript.Lang.UnityRuntimeServices.Invoke(cameraClickerScript, "ActivatePortal", new object[] {}, typeof(UnityEngine.MonoBehaviour));
    }

    public void Update()
    {
    }
}
