/*
 * Pairs a string key with a MemoryStream; the parameterless constructor leaves both null.
 */
using System.IO;
using UnityEngine;

public class WorldSaveRecord
{
    public string key;
    public MemoryStream ms;

    public WorldSaveRecord()
    {
    }

    public WorldSaveRecord(string key, MemoryStream ms)
    {
        this.key = key;
        this.ms = ms;
    }
}
