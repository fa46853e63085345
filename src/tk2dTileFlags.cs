/*
 * Per-tile flip and rotation flags that can be combined as bit flags.
 */
using UnityEngine;
#pragma warning disable 1591

[System.Flags]
public enum tk2dTileFlags
{
  None = 0,
  /// <summary>
  /// The flags use bits 24 to 26 (16777216, 33554432, 67108864), leaving the low 24 bits clear. For
  /// example, FlipX | Rot90 is 83886080.
  /// </summary>
  FlipX = 1 << 24,
  FlipY = 1 << 25,
  Rot90 = 1 << 26,
}
