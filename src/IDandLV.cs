/*
 * Serializable pair of a string id and a byte level, so the level ranges from 0 to 255.
 */
using System;

[Serializable]
public struct IDandLV {
    public string id;
    public byte level;
}
