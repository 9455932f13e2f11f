/*
 * Unity behaviour that opens the save and sets up the world with the atlas material. Each frame it
 * feeds movement input to World.update, tints the terrain material for a day cycle, advances a
 * shader animation frame and runs UI transitions. On quit it saves height maps and active chunks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO.Compression;

public class MainWorldScript : MonoBehaviour {
    public GameObject prefab;
    public Material arrayTextureMaterial;
    public Material atlasMaterial;
    private Material terrainMaterial;
    public Transform mainCamera, mainObject;

    public GameObject cloudObject;
    private Material cloudMaterial;

    float deltaTime;

    private int animFramesElapsed = 0;
    private float animDeltaTime = 0;
    private const float animFrameLength = 0.0625f;


    private const float dayLength = 60f;

    void fillStack() {
        byte[][] arrays = new byte[1024][];
        for (int i = 0; i < 1024; ++i) {
            arrays[i] = new byte[1024];
        }
    }
    void OnEnable() {
        fillStack();
        WorldSave.init("testsave");
        terrainMaterial = atlasMaterial;
        prefab.GetComponent<Renderer>().sharedMaterial = terrainMaterial;
        World.initialize(prefab, mainCamera, mainObject, terrainMaterial);
    }

    // Use this for initialization
    void Start() {
    }
    // Update is called once per frame
    void Update() {
        Vector3 newDir = new Vector3(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("UpDown"), Input.GetAxisRaw("Vertical"));
        World.update(Time.deltaTime, newDir);
        deltaTime += Time.deltaTime;
        // Wraps the clock into a 60-second day.
        if (deltaTime > dayLength) {
            deltaTime -= dayLength;
        }
        Color lo = new Color(0.05f, 0.05f, 0.09f);
        Color hi = new Color(0.95f, 0.93f, 0.9f);
        // The blend factor |t − 30| / 60 runs from 0 at mid-day to 0.5 at either end (t = 15 gives
        // 0.25), so the tint never reaches lo completely.
        terrainMaterial.color = Color.Lerp(hi, lo, Mathf.Abs(deltaTime - (dayLength / 2)) / dayLength);
        lo = new Color(0.05f, 0.05f, 0.09f);
        hi = new Color(0.55f, 0.53f, 0.5f);

        // Forces a garbage collection every 360 frames.
        if (Time.frameCount % 360 == 0) {
            System.GC.Collect();
        }

        animDeltaTime += Time.deltaTime;
        if (animDeltaTime > animFrameLength) {
            animDeltaTime -= animFrameLength;
            ++animFramesElapsed;
            // The counter resets on reaching 1944000, which at 0.0625 s per step is 121500
            // seconds.
            if (animFramesElapsed >= 1944000) {
                animFramesElapsed = 0;
            }
            terrainMaterial.SetFloat("_Frame", animFramesElapsed);
        }

        UIPanelSubscribe.processTransition(Time.deltaTime);
    }


    void OnApplicationQuit() {
        List<int> hitlist = new List<int>(WorldMap.heights.Keys);
        for (int i = 0; i < hitlist.Count; ++i) {
            WorldSave.saveHeightMap(WorldMap.heights[hitlist[i]]);
        }
        for (int i = 0; i < WorldMap.activeChunkTop; ++i) {
            WorldSave.saveChunk(WorldMap.activeChunks[i]);
        }
        // Called last, so every save above is issued before the handles are freed.
        WorldSave.freeFileHandlesPlease();
    }
}
