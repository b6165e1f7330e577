/*
 * Serializable holders for a square block's int matrix or a hex block's points, each with an int
 * blockColor.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockData
{
    public int[,] matrix;
    public int blockColor;
}

[Serializable]
public class BlockDataHex
{
    public Hex[] points;
    public int N;
    public int blockColor;
}
