/*
 * Flip and rotation flags use bits 24, 25 and 26 and can be combined.
 */
using UnityEngine;
using System;

[System.Flags]
public enum tk2dTileFlags
{
	None = 0,
	FlipX = 1 << 24,
	FlipY = 1 << 25,
	Rot90 = 1 << 26,
}
